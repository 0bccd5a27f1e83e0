// Stand-in for the game's server code behind App42 custom code (requestUnityV1/requestUnityDev
// with its RequestModes, and the older requestXxx functions). It answers from its data set
// (GameServer/data) and from the App42 document store (players, pitems, items, lang, server),
// in the shape the client reads; what the client sends as new state is kept in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using com.shephertz.app42.paas.sdk.csharp;
using App42;

namespace GameServer
{
	public static partial class Server
	{
		const string Db = "game_db";
		static Dictionary<string, JObject> data;

		/// <summary>Names of the functions called so far, in order.</summary>
		public static readonly List<string> Calls = new List<string>();

		static JObject Data(string name)
		{
			if (data == null) Reset();
			return data[name];
		}

		/// <summary>Stand-in only: the least client version the server asks for ("major.minor.revision"; null: its data's),
		/// and the request modes whose table it fails to read (the call fails). Reset takes them from the
		/// environment (SAGA_SERVER_VERSION, SAGA_SERVER_FAILING: mode numbers); tests set them.</summary>
		public static string MinVersion;
		public static readonly HashSet<int> FailingModes = new HashSet<int>();

		/// <summary>Loads the data set again (the App42 store is reset on its own).</summary>
		public static void Reset()
		{
			data = new Dictionary<string, JObject>();
			stateFile = null;
			Calls.Clear();
			MinVersion = Environment.GetEnvironmentVariable("SAGA_SERVER_VERSION");
			FailingModes.Clear();
			foreach (string m in (Environment.GetEnvironmentVariable("SAGA_SERVER_FAILING") ?? "").Split(new[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries))
				FailingModes.Add(int.Parse(m));
			var asm = typeof(Server).Assembly;
			foreach (string res in asm.GetManifestResourceNames().Where(n => n.StartsWith("GameServer/data/")))
				using (var reader = new StreamReader(asm.GetManifestResourceStream(res)))
					data[Path.GetFileNameWithoutExtension(res)] = JObject.Parse(reader.ReadToEnd());
		}

		static string stateFile;

		/// <summary>Keeps the server's state (its tables and the App42 store) in the file from one run to the next,
		/// starting from what the file holds (the host's choice; otherwise the state lasts as long as the process).</summary>
		public static void KeepState(string file)
		{
			Data("accounts");
			stateFile = file;
			if (!File.Exists(file)) return;
			var state = JObject.Parse(File.ReadAllText(file));
			DocumentStore.Import((JObject)state["store"]);
			data = ((JObject)state["data"]).Properties().ToDictionary(p => p.Name, p => (JObject)p.Value);
		}

		/// <summary>Runs the named function on the JSON body and gives back the JSON reply.</summary>
		public static string Run(string name, string body)
		{
			Calls.Add(name);
			Func<JObject, JToken> function;
			if (!Functions.TryGetValue(name, out function))
				throw new App42Exception("Custom code '" + name + "' not found", 404, 1401);
			JObject input = string.IsNullOrEmpty(body) ? new JObject() : JObject.Parse(body);
			string reply = function(input).ToString(Newtonsoft.Json.Formatting.None);
			if (stateFile != null)
				File.WriteAllText(stateFile, new JObject { { "store", DocumentStore.Export() }, { "data", JObject.FromObject(data) } }.ToString());
			return reply;
		}

		// ---- player state: the storage documents and the server's own tables ----

		static string S(JToken t) { return t == null || t.Type == JTokenType.Null ? null : t.ToString(); }
		static int I(JToken t) { int v; return t != null && int.TryParse(t.ToString(), out v) ? v : 0; }
		static bool B(JToken t) { return S(t) != null && S(t).ToLower() == "true"; }

		// a player's name, as its storage document keeps it (base64)
		static string Encoded(string name) { return Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(name)); }
		static string Decoded(JToken name) { return System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(S(name))); }

		static readonly string[] StoredKeys = { "id", "uid", "name", "gems", "invId", "lvl" };

		/// <summary>The player: its storage document (players) joined with the server's own account row.</summary>
		static JObject Player(string pid)
		{
			var p = pid == null ? null : DocumentStore.Get(Db, "players", pid);
			if (p == null) throw new App42Exception("Player '" + pid + "' not found", 400, 4001);
			var acc = (JObject)Data("accounts")[pid] ?? new JObject { { "coins", 0 }, { "exp", 0 }, { "level", 1 }, { "stamina", Data("balance")["stamina_max"] }, { "sqal", 4 }, { "keys", new JArray(0, 0, 0, 0) } };
			foreach (var pr in acc.Properties()) p[pr.Name] = pr.Value.DeepClone();
			return p;
		}

		static void SavePlayer(string pid, JObject p)
		{
			p["lvl"] = p["level"];	// the storage document shows the level too (the PvP lobby reads it there)
			DocumentStore.Put(Db, "players", pid, new JObject(p.Properties().Where(pr => StoredKeys.Contains(pr.Name)).Select(pr => new JProperty(pr.Name, pr.Value))));
			Data("accounts")[pid] = new JObject(p.Properties().Where(pr => !StoredKeys.Contains(pr.Name)).Select(pr => new JProperty(pr.Name, pr.Value)));
		}

		static JObject Bag(JObject player) { return DocumentStore.Get(Db, "pitems", S(player["invId"])) ?? new JObject { { "size", 30 }, { "items", new JArray() } }; }

		static void SaveBag(JObject player, JObject bag) { DocumentStore.Put(Db, "pitems", S(player["invId"]), bag); }

		static void AddItems(JObject player, IEnumerable<JToken> items, int sign)
		{
			var bag = Bag(player);
			AddItems((JArray)bag["items"], items, sign);
			SaveBag(player, bag);
		}

		/// <summary>Items (iid or id, and a count) added to a list of items (the bag's, the vault's), or taken off it.</summary>
		static void AddItems(JArray list, IEnumerable<JToken> items, int sign)
		{
			foreach (var it in items)
			{
				string id = S(it["iid"]) ?? S(it["id"]) ?? S(it["itemID"]);
				int cnt = it["cnt"] != null ? I(it["cnt"]) : it["count"] != null ? I(it["count"]) : 1;
				var have = list.FirstOrDefault(x => (S(x["iid"]) ?? S(x["id"])) == id);
				if (have == null) list.Add(have = new JObject { { "iid", id }, { "cnt", 0 } });
				have["cnt"] = Math.Max(0, I(have["cnt"]) + sign * cnt);
				if (I(have["cnt"]) == 0) have.Remove();
			}
		}

		/// <summary>The item's definition from the storage collection "items", with a count.</summary>
		static JObject ItemInfo(string id, int count)
		{
			var doc = DocumentStore.ByKeyValue(Db, "items", "id", id).FirstOrDefault();
			var info = doc == null ? new JObject { { "id", id } } : JObject.Parse(doc.GetJsonDoc());
			info["iid"] = id;
			info["cnt"] = count;
			info["ccount"] = count;
			return info;
		}

		static JArray ItemInfos(IEnumerable<JToken> idCounts)
		{
			return new JArray(idCounts.Select(it => ItemInfo(S(it["iid"]) ?? S(it["id"]), it["cnt"] != null ? I(it["cnt"]) : 1)));
		}

		static JObject Units(string pid)
		{
			var all = (JObject)Data("units")["players"];
			if (all[pid] == null) all[pid] = new JObject { { "actions", new JArray() }, { "units", new JArray() } };
			return (JObject)all[pid];
		}

		static JArray UnitList(string pid) { return (JArray)Units(pid)["units"]; }

		static JObject Unit(string pid, string uid) { return UnitList(pid).FirstOrDefault(u => S(u["uid"]) == uid) as JObject; }

		static JObject Quest(string qid)
		{
			var q = Data("quests")["quests"].Concat(Array(Data("quests")["tutorial"])).FirstOrDefault(x => S(x["qid"]) == qid) as JObject;
			if (q == null) throw new App42Exception("Quest '" + qid + "' not found", 400, 4002);
			return q;
		}

		static JObject Progress(string pid)
		{
			var all = (JObject)Data("quests")["progress"];
			if (all[pid] == null) all[pid] = new JObject { { "lqid", "" }, { "kc", 0 }, { "quests", new JObject() } };
			return (JObject)all[pid];
		}

		static JObject QuestProgress(string pid, string qid)
		{
			var qs = (JObject)Progress(pid)["quests"];
			if (qs[qid] == null) qs[qid] = new JObject { { "status", Quest(qid)["status"] }, { "floor", 0 }, { "reached", 0 }, { "encounters", new JObject() } };
			return (JObject)qs[qid];
		}

		static JObject Smith(string pid)
		{
			var all = (JObject)Data("schematics")["players"];
			if (all[pid] == null) all[pid] = new JObject { { "bLvl", 1 }, { "ssc", 2 }, { "learned", new JArray() } };
			return (JObject)all[pid];
		}

		static JArray Array(JToken t) { return t as JArray ?? new JArray(); }
	}
}

// Replacement for App42's storage server: an in-memory document store per database and
// collection, filled from the data files App42/data/<db>/<collection>.json (an object of
// document id -> document). Reset() loads them again.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;
using com.shephertz.app42.paas.sdk.csharp.storage;

namespace App42
{
	public static class DocumentStore
	{
		class Doc { public string id, json, created, updated; }

		static Dictionary<string, List<Doc>> collections;
		static int nextId;

		static Dictionary<string, List<Doc>> Data { get { if (collections == null) Reset(); return collections; } }

		public static void Reset()
		{
			collections = new Dictionary<string, List<Doc>>();
			var asm = typeof(DocumentStore).Assembly;
			foreach (string res in asm.GetManifestResourceNames().Where(n => n.StartsWith("App42/data/") && n.EndsWith(".json")))
			{
				string[] parts = res.Substring("App42/data/".Length, res.Length - "App42/data/".Length - 5).Split('/');
				using (var reader = new StreamReader(asm.GetManifestResourceStream(res)))
					foreach (var p in JObject.Parse(reader.ReadToEnd()).Properties())
						Coll(parts[0], parts[1]).Add(new Doc { id = p.Name, json = p.Value.ToString(Newtonsoft.Json.Formatting.None), created = Now(), updated = Now() });
			}
		}

		static string Now() { return DateTime.UtcNow.ToString("u"); }

		static List<Doc> Coll(string db, string coll)
		{
			List<Doc> list;
			if (!Data.TryGetValue(db + "/" + coll, out list))
				Data[db + "/" + coll] = list = new List<Doc>();
			return list;
		}

		static List<Storage.JSONDocument> Out(IEnumerable<Doc> docs)
		{
			return docs.Select(d => new Storage.JSONDocument { docId = d.id, jsonDoc = d.json, createdAt = d.created, updatedAt = d.updated }).ToList();
		}

		static bool Matches(Doc d, string key, string value)
		{
			var token = JObject.Parse(d.json)[key];
			return token != null && token.Type != JTokenType.Object && token.Type != JTokenType.Array && token.ToString() == value;
		}

		public static List<Storage.JSONDocument> All(string db, string coll, int max, int offset)
		{
			IEnumerable<Doc> docs = Coll(db, coll).Skip(offset);
			return Out(max > 0 ? docs.Take(max) : docs);
		}

		public static int Count(string db, string coll) { return Coll(db, coll).Count; }

		public static List<Storage.JSONDocument> ByKeyValue(string db, string coll, string key, string value)
		{
			return Out(Coll(db, coll).Where(d => Matches(d, key, value)));
		}

		public static List<Storage.JSONDocument> ById(string db, string coll, string id)
		{
			return Out(Coll(db, coll).Where(d => d.id == id));
		}

		public static List<Storage.JSONDocument> Update(string db, string coll, string id, string json)
		{
			var doc = Coll(db, coll).FirstOrDefault(d => d.id == id);
			if (doc == null) return Out(new Doc[0]);
			JObject.Parse(json);
			doc.json = json;
			doc.updated = Now();
			return Out(new[] { doc });
		}

		public static List<Storage.JSONDocument> Insert(string db, string coll, string json)
		{
			JObject.Parse(json);
			var doc = new Doc { id = string.Format("{0:x8}{1:x8}", DateTime.UtcNow.Ticks & 0xffffffff, ++nextId), json = json, created = Now(), updated = Now() };
			Coll(db, coll).Add(doc);
			return Out(new[] { doc });
		}

		public static int Delete(string db, string coll, string key, string value)
		{
			return Coll(db, coll).RemoveAll(d => Matches(d, key, value));
		}

		public static IEnumerable<string> Collections(string db)
		{
			return Data.Keys.Where(k => k.StartsWith(db + "/")).Select(k => k.Substring(db.Length + 1)).ToList();
		}

		/// <summary>The whole store (collection -> document id -> document), and back: for a server that keeps its state between runs.</summary>
		public static JObject Export() { return new JObject(Data.Select(kv => new JProperty(kv.Key, new JObject(kv.Value.Select(d => new JProperty(d.id, JObject.Parse(d.json))))))); }
		public static void Import(JObject state)
		{
			collections = state.Properties().ToDictionary(c => c.Name, c => ((JObject)c.Value).Properties()
				.Select(d => new Doc { id = d.Name, json = d.Value.ToString(Newtonsoft.Json.Formatting.None), created = Now(), updated = Now() }).ToList());
		}

		/// <summary>A document's JSON, for the game server stand-in that works on the same store.</summary>
		public static JObject Get(string db, string coll, string id)
		{
			var doc = Coll(db, coll).FirstOrDefault(d => d.id == id);
			return doc == null ? null : JObject.Parse(doc.json);
		}

		/// <summary>Writes a document (for the game server stand-in).</summary>
		public static void Put(string db, string coll, string id, JObject json)
		{
			var doc = Coll(db, coll).FirstOrDefault(d => d.id == id);
			if (doc == null) Coll(db, coll).Add(doc = new Doc { id = id, created = Now() });
			doc.json = json.ToString(Newtonsoft.Json.Formatting.None);
			doc.updated = Now();
		}
	}
}

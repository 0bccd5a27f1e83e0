// Stand-in for the game server: requestUnityV1 / requestUnityDev, one answer per RequestMode,
// each under its mode number (the client's UnifiedRequest.Output keys).
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using com.shephertz.app42.paas.sdk.csharp;
using App42;

namespace GameServer
{
	public static partial class Server
	{
		static Server()
		{
			Functions["requestUnityV1"] = Unified;
			Functions["requestUnityDev"] = Unified;
			AddFunctions();
		}

		/// <summary>The modes by number, as the client's RequestMode enum numbers them.</summary>
		static readonly Dictionary<int, Func<JObject, JToken>> Modes = new Dictionary<int, Func<JObject, JToken>>
		{
			{ 1, StatusBarInfo }, { 2, MapInfo }, { 3, Inventory }, { 4, Party }, { 5, UpdateQuest }, { 6, LeaveQuest },
			{ 7, EnterQuest }, { 8, Explore }, { 9, Pva }, { 10, NotifyBattle }, { 11, ClaimRewards }, { 12, CompleteQuest },
			{ 13, NextFloor }, { 14, Teleport }, { 15, SmithSchemas }, { 16, SmithAddSlots }, { 17, SmithCraft },
			{ 18, i => SmithLearn(i, true) }, { 19, i => SmithLearn(i, false) }, { 20, PlayerUnits }, { 21, TavernParty },
			{ 22, i => Data("balance")["temple"] }, { 23, TempleUpdate }, { 24, VaultItems }, { 25, VaultAddSlots },
			{ 26, SellItems },
			{ 27, ToggleEquip },
			{ 28, BreakItems },
			{ 29, i => new JObject { { "items", new JArray(Data("shop")["items"].Select(id => ItemInfo(S(id), 1))) } } },
			{ 30, ShopSave }, { 31, Training }, { 32, TrainingSave }, { 33, Mercenaries },
			{ 34, MercenariesSave }, { 35, i => new JObject() }, { 36, RefillStamina }, { 37, UpdateProfile }, { 38, UseItems },
			{ 39, i => new JObject { { "packs", Data("shop")["gemPacks"] } } },
			{ 40, ValidatePurchase },
			{ 41, TrapImmune }, { 42, Language }, { 43, Register }, { 44, ServerInfo },
			{ 45, i => Data("balance")["stats"] }, { 46, Revive }, { 47, BattleRevive }, { 48, ClaimKeys },
			{ 49, i => new JObject { { "items", new JArray(Data("shop")["lottery"].Select(id => ItemInfo(S(id), 1))) }, { "userKeys", UserKeys(S(i["pid"])) } } },
			{ 50, LotteryOpen },
		};

		static JToken Unified(JObject body)
		{
			var input = (JObject)body["input"] ?? new JObject();
			var reply = new JObject();
			foreach (var m in Array(input["mode"]))
			{
				int mode = I(m["val"]);
				Func<JObject, JToken> answer;
				if (!Modes.TryGetValue(mode, out answer))
					throw new App42Exception("Unknown request mode " + mode, 400, 4000);
				if (FailingModes.Contains(mode))
					throw new App42Exception("Request mode " + mode + " failed", 500, 4008);
				reply[mode.ToString()] = answer(input);
			}
			return reply;
		}

		static JToken StatusBarInfo(JObject i)
		{
			var p = Player(S(i["pid"]));
			var bal = Data("balance");
			return new JObject
			{
				{ "name", Decoded(p["name"]) },
				{ "gems", p["gems"] }, { "coins", p["coins"] }, { "exp", p["exp"] }, { "level", p["level"] },
				{ "level_max", bal["level_max"] }, { "ref1STm", p["stamina"] }, { "sqal", p["sqal"] },
				{ "hul", Progress(S(i["pid"]))["kc"] }, { "trap_immune", p["trap_immune"] ?? false },
				{ "mercs_count", Data("units")["mercenaries"].Count() }, { "mercs_time_left", bal["mercs_time"] },
				{ "levels", bal["levels"] }, { "refill_cost", bal["refill_stamina_gems"] },
			};
		}

		static JToken MapInfo(JObject i)
		{
			string pid = S(i["pid"]);
			var quests = new JArray();
			// a new player's map holds the tutorial quest it was given alone, until that quest is completed
			var given = Progress(pid)["quests"];
			var tutorial = Array(Data("quests")["tutorial"]).Where(q => q["x"] != null && given[S(q["qid"])] != null && S(given[S(q["qid"])]["status"]) != "Completed").ToList();
			foreach (JObject q in tutorial.Any() ? tutorial : Data("quests")["quests"].ToList())
			{
				var copy = new JObject(q.Properties().Where(pr => pr.Name != "waves" && pr.Name != "rewards"));
				copy["status"] = QuestProgress(pid, S(q["qid"]))["status"];
				copy["info"] = Functions["requestDungeonPopupInfo"](new JObject { { "pid", pid }, { "qid", q["qid"] } });
				quests.Add(copy);
			}
			var pr0 = Progress(pid);
			var open = new JArray(Data("quests")["regions"].Where(r => !(bool)r["locked"]));
			return new JObject { { "quests", quests }, { "regions", open }, { "lqid", pr0["lqid"] }, { "kc", pr0["kc"] } };
		}

		static JToken Inventory(JObject i)
		{
			var bag = Bag(Player(S(i["pid"])));
			return new JObject { { "items", ItemInfos(Array(bag["items"])) }, { "size", bag["size"] } };
		}

		static JToken Party(JObject i)
		{
			var u = Units(S(i["pid"]));
			var tutorial = Array(Data("quests")["tutorial"]).FirstOrDefault(q => S(q["qid"]) == S(i["qid"]));	// a tutorial battle is fought by its own squad
			if (tutorial != null) u = new JObject { { "units", tutorial["squad"] }, { "actions", new JArray() } };
			var units = u["units"].Where(x => S(x["slot"]) != "None").Select(x => { var c = (JObject)x.DeepClone(); if (!Array(c["eq_items"]).Any()) c["eq_items"] = EquipmentSlots(); return c; });
			return new JObject { { "units", new JArray(units) }, { "actions", u["actions"] } };
		}

		// a unit's six equipment slots, empty, each taking its own kind of item
		static JArray EquipmentSlots()
		{
			string[] slots = { "First", "Second", "Third", "Fourth", "Fifth", "Sixth" }, kinds = { "Head", "Belt", "Armor", "Boots", "Gloves", "Weapon" };
			return new JArray(slots.Select((sl, n) => new JObject { { "slot", sl }, { "etype", kinds[n] }, { "iid", "" } }));
		}

		static JToken PlayerUnits(JObject i) { return new JObject { { "units", UnitList(S(i["pid"])) } }; }

		static JToken UpdateQuest(JObject i)
		{
			string pid = S(i["pid"]), qid = S(i["qid"]);
			var enc = (JObject)QuestProgress(pid, qid)["encounters"];
			foreach (var e in Array(i["qInfo"])) enc[S(e["id"])] = I(e["s"]);
			AddItems(Player(pid), Gained(i["lootItems"]), 1);
			return new JObject();
		}

		// the items the client says the player gained (a quest's loot, a battle's), counted by cnt or else ccount
		static IEnumerable<JToken> Gained(JToken items)
		{
			return Array(items).Select(it => new JObject { { "iid", S(it["iid"]) ?? S(it["id"]) }, { "cnt", it["cnt"] ?? it["ccount"] ?? 1 } });
		}

		static JToken LeaveQuest(JObject i)
		{
			if (string.IsNullOrEmpty(S(i["qid"]))) return new JObject();	// a lost PvA battle or a PvP surrender: no quest to leave
			Quest(S(i["qid"]));
			var p = Progress(S(i["pid"]));
			p["lqid"] = S(i["qid"]);
			QuestProgress(S(i["pid"]), S(i["qid"]))["floor"] = 0;
			QuestProgress(S(i["pid"]), S(i["qid"]))["encounters"] = new JObject();
			return new JObject();
		}

		static JToken CompleteQuest(JObject i)
		{
			QuestProgress(S(i["pid"]), S(i["qid"]))["status"] = "Completed";
			return new JObject();
		}

		static JToken NextFloor(JObject i)
		{
			var qp = QuestProgress(S(i["pid"]), S(i["qid"]));
			qp["floor"] = Math.Min(I(qp["floor"]) + 1, I(Quest(S(i["qid"]))["floors"]) - 1);
			qp["reached"] = Math.Max(I(qp["reached"]), I(qp["floor"]));
			return new JObject();
		}

		static JToken Teleport(JObject i)
		{
			SpendGems(S(i["pid"]), I(Quest(S(i["qid"]))["teleportPrice"]));	// the quest keeps its floor for the way back
			return new JObject();
		}

		// the client's QuestStatus by number (the client sends numbers and reads names)
		static readonly string[] QuestStatus = { "Hide", "Avaible", "Enabled", "Active", "Completed", "Covered", "NotCovered", "CellOpened", "KeyReceived", "CellClaimed", "Cleared" };

		/// <summary>The floor's grid (the quest's "grid": one row a string; C chest, T trap, M monster, B boss, S start, . empty)
		/// with each cell's status as the player left it.</summary>
		static JObject Floor(JObject q, JObject qp)
		{
			var rows = Array(q["grid"]).Select(S).ToList();
			var enc = (JObject)qp["encounters"];
			var cells = new JArray();
			for (int y = 0; y < rows.Count; y++)
				for (int x = 0; x < rows[y].Length; x++)
				{
					char c = rows[y][x];
					string id = S(q["ids"]?[x + "_" + y]) ?? S(q["qid"]) + "_" + qp["floor"] + "_" + x + "_" + y;
					cells.Add(new JObject { { "id", id }, { "x", x }, { "y", y }, { "mandatory", c == 'B' },
						{ "type", c == 'C' ? "Chest" : c == 'T' ? "Trap" : c == 'M' || c == 'B' ? "Special" : "Wall" },
						{ "status", QuestStatus[enc[id] != null ? I(enc[id]) : c == 'S' ? 9 : 1] } });
				}
			return new JObject { { "id", "floor_" + qp["floor"] }, { "index", qp["floor"] }, { "w", rows.Count == 0 ? 0 : rows[0].Length }, { "h", rows.Count }, { "ticks", q["ticks"] ?? 0 }, { "quests", cells } };
		}

		/// <summary>What each chest and trap of the floor holds (its loot, its debuff), known before it is opened.</summary>
		static JArray Explores(JObject floor, JObject q)
		{
			return new JArray(floor["quests"].Where(e => S(e["type"]) == "Chest" || S(e["type"]) == "Trap").Select(e => S(e["type"]) == "Chest"
				? new JObject { { "questId", e["id"] }, { "encounterType", "Chest" }, { "loot", ItemInfos(Array(q["loot"])) } }
				: new JObject { { "questId", e["id"] }, { "encounterType", "Trap" }, { "debuff", q["trap"] } }));
		}

		static JToken EnterQuest(JObject i)
		{
			var q = Quest(S(i["qid"]));
			var qp = QuestProgress(S(i["pid"]), S(i["qid"]));
			var rewards = ItemInfos(Array(q["rewards"]));
			var floor = Floor(q, qp);
			if (S(q["topo"]) == "Dungeon")
				return new JObject { { "dng", new JObject {
					{ "name", q["title"] }, { "desc", q["desc"] }, { "topo", q["topo"] }, { "dif", q["dif"] }, { "floor", floor },
					{ "floorCount", q["floors"] }, { "current", qp["floor"] }, { "reached", qp["reached"] }, { "teleportPrice", q["teleportPrice"] },
					{ "floorExp", q["earned_exp"] }, { "status", qp["status"] }, { "stamina_cost", q["stamina_cost"] }, { "mlvl", q["mlvl"] }, { "explores", Explores(floor, q) } } } };
			return new JObject { { "adv", new JObject {
				{ "questId", q["qid"] }, { "name", q["title"] }, { "desc", q["desc"] }, { "image", q["skin"] }, { "topo", q["topo"] },
				{ "type", q["type"] }, { "dif", q["dif"] }, { "rewards", rewards }, { "status", qp["status"] },
				{ "stamina_cost", q["stamina_cost"] }, { "explores", Explores(floor, q) }, { "mlvl", q["mlvl"] }, { "adventureInfo", new JObject { { "floor", floor } } } } } };
		}

		// a quest's waves: one list, or a list for each of its encounters (by the encounter's id)
		static JToken Waves(JObject q, string dqid)
		{
			return q["waves"] is JObject byEncounter ? byEncounter[dqid ?? ""] : q["waves"];
		}

		static JObject Battle(string pid, JObject q, string enemyPid, string dqid = null)
		{
			var p = Player(pid);
			var b = new JObject
			{
				{ "playerId", pid }, { "playerLevel", p["level"] }, { "playerUnits", new JArray(Units(pid)["units"].Where(x => S(x["slot"]) != "None")) },
				{ "playerItems", ItemInfos(Array(Bag(p)["items"])) }, { "playerEffects", Units(pid)["actions"] }, { "mode", enemyPid == null ? "PvE" : "PvA" }, { "gems", p["gems"] }, { "price_res", Data("balance")["revive_gems"] },
			};
			if (q != null)
			{
				b["mainQuestId"] = q["qid"]; b["questName"] = q["title"]; b["questDescription"] = q["desc"]; b["locationSkin"] = q["skin"];
				b["firstWave"] = Data("waves")[S(Waves(q, dqid)[0])]; b["totalWaves"] = Waves(q, dqid).Count(); b["exp"] = q["earned_exp"];
			}
			else
			{
				var e = Player(enemyPid);
				b["enemyId"] = enemyPid; b["enemyLevel"] = e["level"];
				b["playerName"] = Decoded(p["name"]);
				b["enemyName"] = Decoded(e["name"]);
				b["enemyUnits"] = new JArray(Units(enemyPid)["units"].Where(x => S(x["slot"]) != "None"));
			}
			return b;
		}

		static JToken Explore(JObject i)
		{
			var q = Quest(S(i["qid"]));
			var p = Player(S(i["pid"]));
			p["stamina"] = Math.Max(0, I(p["stamina"]) - I(q["stamina_cost"]));
			SavePlayer(S(i["pid"]), p);
			var qp = QuestProgress(S(i["pid"]), S(q["qid"]));
			qp["encounters"][S(i["dqid"])] = 7;
			var battle = Battle(S(i["pid"]), q, null, S(i["dqid"]));
			battle["subQuestId"] = i["dqid"]; battle["floor"] = qp["floor"];
			return new JObject { { "questId", q["qid"] }, { "stamina", p["stamina"] }, { "encounterType", "Special" }, { "battleInfo", battle }, { "loot", new JArray() } };
		}

		static JToken Pva(JObject i)
		{
			return new JObject { { "encounterType", "Special" }, { "battleInfo", Battle(S(i["pid"]), null, S(i["tpid"])) }, { "loot", new JArray() } };
		}

		static JToken NotifyBattle(JObject i)
		{
			var nb = (JObject)i["notifyBattle"] ?? new JObject();
			string pid = S(nb["pid"]) ?? S(i["pid"]);
			var leveling = new JArray();
			foreach (var u in Array(nb["units"]))
			{
				// a unit of a quest's own squad (the tutorial's battles) is answered from a copy: the squad stays as the data set has it
				var unit = Unit(pid, S(u["uid"])) ?? (JObject)Array(Data("quests")["tutorial"]).SelectMany(q => Array(q["squad"])).FirstOrDefault(x => S(x["uid"]) == S(u["uid"]))?.DeepClone();
				if (unit == null) continue;
				unit["exp"] = I(unit["exp"]) + I(u["exp"]);
				if (u["alive"] != null) unit["alive"] = S(u["alive"]).ToLower() == "true";
				leveling.Add(new JObject { { "uid", unit["uid"] }, { "lvl", unit["lvl"] }, { "exp", unit["exp"] }, { "expmin", unit["exp0"] }, { "expmax", unit["exp1"] } });
			}
			var p = Player(pid);
			AddExp(p, I(nb["experience"]));
			p["gems"] = I(p["gems"]) + I(nb["gems"]);
			SavePlayer(pid, p);
			AddItems(p, Gained(nb["itemsGained"]), 1);
			bool quest = !string.IsNullOrEmpty(S(nb["qid"]));	// none in a PvA/PvP battle
			if (S(nb["res"]) == "Won" && quest) Progress(pid)["kc"] = I(Progress(pid)["kc"]) + 1;
			if (S(nb["subqId"]) != null && quest) WonEncounter(pid, Quest(S(nb["qid"])), S(nb["subqId"]));
			return new JObject { { "leveling", leveling } };
		}

		/// <summary>The player's experience, counted within its level as the client does: each level's exp_max reached
		/// (while the balance has a next level) raises the level and starts the count anew.</summary>
		static void AddExp(JObject p, int exp)
		{
			p["exp"] = I(p["exp"]) + exp;
			var levels = Data("balance")["levels"];
			for (JToken row; (row = levels.FirstOrDefault(l => I(l["lvl"]) == I(p["level"]))) != null && I(p["exp"]) >= I(row["exp_max"]) && levels.Any(l => I(l["lvl"]) == I(p["level"]) + 1); )
			{
				p["exp"] = I(p["exp"]) - I(row["exp_max"]);
				p["level"] = I(p["level"]) + 1;
			}
		}

		/// <summary>A won encounter is claimed; a boss is cleared where it ends the quest (a quest, a dungeon's last floor).</summary>
		static void WonEncounter(string pid, JObject q, string eid)
		{
			var qp = QuestProgress(pid, S(q["qid"]));
			var cell = Floor(q, qp)["quests"].FirstOrDefault(e => S(e["id"]) == eid);
			if (cell == null) return;
			bool ends = S(q["topo"]) != "Dungeon" || I(qp["floor"]) == I(q["floors"]) - 1;
			qp["encounters"][eid] = (bool)cell["mandatory"] && ends ? 10 : 9;
		}

		static JToken ClaimRewards(JObject i)
		{
			var q = Quest(S(i["qid"]));
			QuestProgress(S(i["pid"]), S(i["qid"]))["status"] = "Cleared";	// its rewards are claimed once
			var p = Player(S(i["pid"]));
			AddItems(p, Array(q["rewards"]), 1);
			p = Player(S(i["pid"]));
			AddExp(p, I(q["earned_exp"]));
			SavePlayer(S(i["pid"]), p);
			var reply = new JObject { { "rewards", ItemInfos(Array(q["rewards"])) }, { "unit", new JArray() }, { "earned_exp", q["earned_exp"] } };
			if (B(i["giveUnit"]) && Data("units")["mercenaries"].Any())
			{
				var unit = (JObject)Data("units")["mercenaries"][0].DeepClone();
				unit["uid"] = "un" + Guid.NewGuid().ToString("N").Substring(0, 8);
				UnitList(S(i["pid"])).Add(unit);
				((JArray)reply["unit"]).Add(unit);
			}
			return reply;
		}

		// the schematics (their essences under items, the gems a craft costs), the player's essences (cmats), and the
		// player's level under the key "" that the client reads it from
		static JToken SmithSchemas(JObject i)
		{
			var sm = Smith(S(i["pid"]));
			var sc = Data("schematics");
			var learned = new HashSet<string>(sm["learned"].Select(S));
			var schemas = new JArray(sc["schemas"].Select(s => { var info = ItemInfo(S(s["iid"]), 1); info["learned"] = learned.Contains(S(s["id"])); info["cost"] = s["gems"]; info["items"] = new JArray(s["mats"].Select(m => ItemInfo(S(m["iid"]), I(m["count"])))); return info; }));
			var p = Player(S(i["pid"]));
			var mats = new JArray(Array(Bag(p)["items"]).Select(it => new JObject { { "iid", it["iid"] }, { "count", it["cnt"] } }));
			var reply = new JObject { { "bLvl", sm["bLvl"] }, { "ssc", sm["ssc"] }, { "schemas", schemas }, { "bscost", sc["levels"] }, { "cmats", mats }, { "", p["level"] } };
			foreach (var c in (JObject)sc["costs"]) reply[c.Key] = c.Value;
			return reply;
		}

		static void SpendGems(string pid, int gems)
		{
			var p = Player(pid);
			p["gems"] = I(p["gems"]) - gems;
			SavePlayer(pid, p);
		}

		static JToken SmithAddSlots(JObject i)
		{
			var sm = Smith(S(i["pid"]));
			SpendGems(S(i["pid"]), I(Data("schematics")["costs"]["casg"]));
			sm["ssc"] = I(sm["ssc"]) + 1;
			return new JObject { { "sc", sm["ssc"] } };
		}

		static JObject Schema(string ciid)
		{
			var s = Data("schematics")["schemas"].FirstOrDefault(x => S(x["id"]) == ciid || S(x["iid"]) == ciid) as JObject;
			if (s == null) throw new App42Exception("Schematic '" + ciid + "' not found", 400, 4003);
			return s;
		}

		static JToken SmithCraft(JObject i)
		{
			var s = Schema(S(i["ciid"]));
			SpendGems(S(i["pid"]), I(s["gems"]));
			var p = Player(S(i["pid"]));
			AddItems(p, Array(s["mats"]), -1);
			AddItems(p, new[] { new JObject { { "id", s["iid"] }, { "cnt", 1 } } }, 1);
			return new JObject { { "citems", new JArray(ItemInfo(S(s["iid"]), 1)) } };
		}

		static JToken SmithLearn(JObject i, bool learn)
		{
			string id = S(Schema(S(i["ciid"]))["id"]);
			var learned = (JArray)Smith(S(i["pid"]))["learned"];
			var have = learned.FirstOrDefault(x => S(x) == id);
			if (learn && have == null) { learned.Add(id); SpendGems(S(i["pid"]), I(Data("schematics")["costs"]["clsg"])); }
			if (!learn && have != null) have.Remove();
			return new JObject();
		}

		static JToken TavernParty(JObject i)
		{
			string pid = S(i["pid"]);
			var slots = Array(i["uslots"]);
			foreach (JObject u in UnitList(pid)) u["slot"] = "None";
			foreach (var r in slots)
			{
				var u = Unit(pid, S(r["uid"]) ?? S(r["unitId"]) ?? S(r["id"]));
				if (u != null) u["slot"] = r["slot"] ?? r["s"];
			}
			return new JObject();
		}

		static void Spend(JObject i)
		{
			var p = Player(S(i["pid"]));
			p["gems"] = I(p["gems"]) - I(i["spentGems"]);
			p["coins"] = I(p["coins"]) - I(i["spentCoins"]);
			SavePlayer(S(i["pid"]), p);
		}

		// the units' stats and actions; the player's actions (plpal), which reach every unit, are kept once, as the player's
		static JToken TempleUpdate(JObject i)
		{
			string pid = S(i["pid"]);
			foreach (var t in Array(i["tunits"]))
			{
				var u = Unit(pid, S(t["uid"]));
				if (u == null) continue;
				if (t["stats"] != null) u["stats"] = t["stats"];
				if (t["actions"] != null) u["actions"] = new JArray(t["actions"].Where(a => !Array(i["plpal"]).Any(pa => JToken.DeepEquals(pa, a))));
			}
			if (i["plpal"] != null) Units(pid)["actions"] = i["plpal"];
			Spend(i);
			return new JObject();
		}

		// the temple's cleansing makes the squad immune to traps (the status bar's trap_immune)
		static JToken TrapImmune(JObject i)
		{
			var p = Player(S(i["pid"]));
			p["trap_immune"] = true;
			SavePlayer(S(i["pid"]), p);
			return new JObject();
		}

		static JObject Vault(string pid)
		{
			var u = Units(pid);
			if (u["vault"] == null) u["vault"] = new JObject { { "vsize", Data("balance")["vault"]["vsize"] }, { "items", new JArray() } };
			return (JObject)u["vault"];
		}

		static JToken VaultItems(JObject i)
		{
			var v = Vault(S(i["pid"]));
			return new JObject { { "vcost", Data("balance")["vault"]["vcost"] }, { "vsize", v["vsize"] }, { "items", ItemInfos(v["items"]) } };
		}

		static JToken VaultAddSlots(JObject i)
		{
			var v = Vault(S(i["pid"]));
			SpendGems(S(i["pid"]), I(Data("balance")["vault"]["vcost"]));
			v["vsize"] = I(v["vsize"]) + I(Data("balance")["vault"]["sc"]);
			return new JObject { { "sc", v["vsize"] } };
		}

		// a unit's equipment slot (eq_items: slot, etype, iid; id: the bag item's, as the battle finds it) gets the item sent for it, or none
		static JToken ToggleEquip(JObject i)
		{
			string pid = S(i["pid"]);
			foreach (var e in Array(i["unequipedItems"]).Concat(Array(i["equipedItems"])))
			{
				var u = UnitList(pid).FirstOrDefault(x => S(x["slot"]) == S(e["uslot"]));
				if (u != null && !Array(u["eq_items"]).Any()) u["eq_items"] = EquipmentSlots();
				var eq = u == null ? null : Array(u["eq_items"]).FirstOrDefault(x => S(x["slot"]) == S(e["eslot"]));
				if (eq != null) eq["iid"] = eq["id"] = S(e["itemID"]) ?? "";
			}
			return new JObject();
		}

		// sold items leave the bag or the vault; the player gets their coins (or gems when they cost no coins)
		static JToken SellItems(JObject i)
		{
			var p = Player(S(i["pid"]));
			foreach (var it in Array(i["sitems"]))
			{
				var info = ItemInfo(S(it["id"]), 1);
				int n = it["cnt"] != null ? I(it["cnt"]) : 1;
				if (I(info["coins"]) != 0) p["coins"] = I(p["coins"]) + n * I(info["coins"]); else p["gems"] = I(p["gems"]) + n * I(info["gems"]);
			}
			SavePlayer(S(i["pid"]), p);
			TakeItems(S(i["pid"]), Array(i["sitems"]));
			return new JObject();
		}

		// items sold or broken leave the vault when sent with vlt, the bag otherwise
		static void TakeItems(string pid, JArray items)
		{
			AddItems((JArray)Vault(pid)["items"], items.Where(it => B(it["vlt"])), -1);
			AddItems(Player(pid), items.Where(it => !B(it["vlt"])), -1);
		}

		// a broken item gives the player its materials (the item's items)
		static JToken BreakItems(JObject i)
		{
			string pid = S(i["pid"]);
			TakeItems(pid, Array(i["breakItems"]));
			foreach (var it in Array(i["breakItems"]))
				AddItems(Player(pid), Array(ItemInfo(S(it["id"]), 1)["items"]).Select(m => new JObject { { "iid", m["iid"] }, { "cnt", I(m["cnt"]) * (it["cnt"] != null ? I(it["cnt"]) : 1) } }), 1);
			return new JObject();
		}

		static JToken ShopSave(JObject i)
		{
			var p = Player(S(i["pid"]));
			var bought = Array(i["bitems"]).Concat(Array(i["bpitems"])).ToList();
			AddItems(p, bought, 1);
			p = Player(S(i["pid"]));
			p["gems"] = I(p["gems"]) - bought.Sum(b => I(ItemInfo(S(b["iid"]) ?? S(b["id"]), 1)["gems"]) * (b["cnt"] != null ? I(b["cnt"]) : 1));
			SavePlayer(S(i["pid"]), p);
			return new JObject();
		}

		// the costs, and the level a unit may be trained to: the player's own (training_state_unitequalplayerlevel)
		static JToken Training(JObject i)
		{
			var t = (JObject)Data("balance")["training"].DeepClone();
			t[""] = Player(S(i["pid"]))["level"];
			return t;
		}

		static JToken TrainingSave(JObject i)
		{
			string pid = S(i["pid"]);
			foreach (var t in Array(i["tdata"]))
			{
				var u = Unit(pid, S(t["uid"]) ?? S(t["id"])); // TrainingOutData names the unit "id"
				if (u == null) continue;
				foreach (var pr in ((JObject)t).Properties().Where(pr => pr.Name != "uid" && pr.Name != "id")) u[pr.Name] = pr.Value;
			}
			Spend(i);
			return new JObject();
		}

		static JToken Mercenaries(JObject i) { return new JObject { { "units", Data("units")["mercenaries"] }, { "tl", Data("balance")["mercs_time"] } }; }

		static JToken MercenariesSave(JObject i)
		{
			string pid = S(i["pid"]);
			foreach (var b in Array(i["bunits"]))
			{
				var m = Data("units")["mercenaries"].FirstOrDefault(x => S(x["uid"]) == S(b["id"]) || S(x["cid"]) == S(b["id"]));
				if (m == null) continue;
				var unit = (JObject)m.DeepClone();
				unit["uid"] = "un" + Guid.NewGuid().ToString("N").Substring(0, 8);
				bool max = B(b["vlt"]);	// hired at the units' highest level
				if (max) unit["lvl"] = Data("balance")["level_max"];
				SpendGems(pid, I(m[max ? "price_max" : "price"]));
				UnitList(pid).Add(unit);
			}
			return new JObject();
		}

		/// <summary>pf0: the pack's sku, pf1: the store's receipt; a receipt the store stand-in issued adds the pack's gems.</summary>
		static JToken ValidatePurchase(JObject i)
		{
			var pack = Data("shop")["gemPacks"].FirstOrDefault(g => S(g["sku"]) == S(i["pf0"]));
			var p = Player(S(i["pid"]));
			bool valid = pack != null && Billing.BillingService.Verify(S(i["pf0"]), S(i["pf1"]));
			if (valid) { p["gems"] = I(p["gems"]) + I(pack["gems"]); SavePlayer(S(i["pid"]), p); }
			return new JObject { { "valid", valid }, { "gems", p["gems"] } };
		}

		static JToken RefillStamina(JObject i)
		{
			var p = Player(S(i["pid"]));
			int cost = I(Data("balance")["refill_stamina_gems"]);
			if (I(p["gems"]) < cost) throw new App42Exception("Not enough gems", 400, 4001);
			p["gems"] = I(p["gems"]) - cost;
			p["stamina"] = Data("balance")["stamina_max"];
			SavePlayer(S(i["pid"]), p);
			return new JObject();
		}

		static JToken UpdateProfile(JObject i)
		{
			Spend(i);
			var p = Player(S(i["pid"]));
			var keys = Array(p["keys"]);
			if (!string.IsNullOrEmpty(S(i["pname"]))) p["name"] = Encoded(S(i["pname"]));
			string[] names = { "keyb", "keys", "keyg", "keyc" };
			p["keys"] = new JArray(names.Select((k, n) => I(keys.ElementAtOrDefault(n)) + I(i[k])));
			SavePlayer(S(i["pid"]), p);
			return new JObject();
		}

		static JToken UseItems(JObject i)
		{
			var nb = (JObject)i["notifyBattle"] ?? new JObject();
			string pid = S(nb["pid"]) ?? S(i["pid"]);
			AddItems(Player(pid), Array(nb["itemsUsed"]), -1);
			foreach (var t in Array(nb["units"]))	// their health (stats: HP, below the full health) after a trap or a potion
			{
				var u = Unit(pid, S(t["uid"]));
				if (u != null && t["stats"] != null) u["stats"] = t["stats"];
			}
			return new JObject();
		}

		static JToken Language(JObject i)
		{
			var llu = (JObject)i["llu"] ?? new JObject();
			var pages = new HashSet<int>(Array(llu["pages"]).Select(p => I(p["val"] ?? p)));
			var server = JObject.Parse(DocumentStore.All(Db, "server", 1, 0)[0].GetJsonDoc());
			var list = DocumentStore.All(Db, "lang", 0, 0).Select(d => JObject.Parse(d.GetJsonDoc())).Where(d => pages.Count == 0 || pages.Contains(I(d["page"])));
			return new JObject { { "lang_en", new JArray(list) }, { "lastDateUpdated", server["dateTime"] }, { "repeatRequest", false } };
		}

		static JToken Register(JObject i)
		{
			string name = S(i["pname"]), pass = S(i["ppass"]);
			string b64 = Encoded(name ?? "");
			var found = DocumentStore.ByKeyValue(Db, "players", "name", b64).FirstOrDefault();
			if (found != null)
			{
				var have = Player(found.GetDocId());
				bool reset = B(i["preset"]);
				if (S(have["pass"]) != pass && !reset)
					return new JObject { { "userName", name }, { "err", "txt_register_error_name_taken" } };
				return new JObject { { "userName", name }, { "uid", have["uid"] }, { "pid", found.GetDocId() }, { "err", "" } };
			}
			if (string.IsNullOrEmpty(name))
				return new JObject { { "userName", name }, { "err", "txt_register_error_empty" } };
			string uid = Guid.NewGuid().ToString("N"), bagId = DocumentStore.Insert(Db, "pitems", "{\"size\":30,\"items\":[]}")[0].GetDocId();
			var doc = DocumentStore.Insert(Db, "players", new JObject { { "id", uid }, { "uid", uid }, { "name", b64 }, { "gems", 0 }, { "invId", bagId } }.ToString())[0];
			var p = Player(doc.GetDocId());
			p["pass"] = pass; p["mail"] = S(i["pmail"]); p["id"] = doc.GetDocId();
			// a new player starts with the data set's starting squad, bag, gems and coins: those of its player p1
			var first = Player("p1");
			Units(doc.GetDocId())["units"] = UnitList("p1").DeepClone();
			SaveBag(p, (JObject)Bag(first).DeepClone());
			p["gems"] = first["gems"]; p["coins"] = first["coins"];
			foreach (var q in Array(Data("quests")["tutorial"]).Where(q => q["x"] != null)) QuestProgress(doc.GetDocId(), S(q["qid"]));	// and is given the tutorial quest of the map
			SavePlayer(doc.GetDocId(), p);
			return new JObject { { "userName", name }, { "uid", uid }, { "pid", doc.GetDocId() }, { "err", "" } };
		}

		static JToken ServerInfo(JObject i)
		{
			var info = JObject.Parse(DocumentStore.ByKeyValue(Db, "server", "id", "serverInfoId")[0].GetJsonDoc());
			string[] v = (MinVersion ?? "").Split('.');
			if (MinVersion != null) { info["smaxv"] = v[0]; info["sminv"] = v.Length > 1 ? v[1] : "0"; info["srev"] = v.Length > 2 ? v[2] : "0"; }
			return info;
		}

		static JToken Revive(JObject i)
		{
			bool damaged = false;
			foreach (JObject u in Units(S(i["pid"]))["units"])
			{
				var lost = Array(u["stats"]).FirstOrDefault(st => S(st["s"]) == "HP");	// the health lost, kept in the unit's stats
				damaged |= I(u["cAHp"]) < I(u["hp"]) || (u["alive"] != null && !(bool)u["alive"]) || (lost != null && (float)lost["v"] < 0);
				u["cAHp"] = u["hp"]; u["alive"] = true;
				lost?.Remove();
			}
			return new JObject { { "SquadUnitsWereDamaged", damaged } };
		}

		static JToken BattleRevive(JObject i)
		{
			SpendGems(S(i["pid"]), I(Data("balance")["revive_gems"]));
			return new JObject { { "gems", Player(S(i["pid"]))["gems"] } };
		}

		static JToken ClaimKeys(JObject i)
		{
			var q = Quest(S(i["qid"]));
			AddItems(Player(S(i["pid"])), Array(q["rewards"]), 1);
			return new JObject { { "keys", ItemInfos(Array(q["rewards"])) } };
		}

		/// <summary>The player's chest keys (account "keys": bronze, silver, gold, diamond) as key items.</summary>
		static JArray UserKeys(string pid)
		{
			var keys = Array(Player(pid)["keys"]);
			return new JArray(Enumerable.Range(0, 4).Select(n => new JObject { { "iid", "key_" + n }, { "cnt", I(keys.ElementAtOrDefault(n)) }, { "misc", new JObject { { "attr", n } } } }));
		}

		static JToken LotteryOpen(JObject i)
		{
			var p = Player(S(i["pid"]));
			var keys = new JArray(Enumerable.Range(0, 4).Select(n => I(Array(p["keys"]).ElementAtOrDefault(n))));
			int kind = Math.Abs(I(i["ckt"])) % 4;
			if (I(keys[kind]) <= 0) throw new App42Exception("No key of kind " + kind, 400, 4005);
			keys[kind] = I(keys[kind]) - 1;
			p["keys"] = keys;
			SavePlayer(S(i["pid"]), p);
			var pool = Data("shop")["lottery"].Select(S).ToList();
			string id = pool[Math.Abs(I(i["ckt"])) % pool.Count];
			AddItems(Player(S(i["pid"])), new[] { new JObject { { "id", id }, { "cnt", 1 } } }, 1);
			return new JObject { { "items", new JArray(ItemInfo(id, 1)) } };
		}
	}
}

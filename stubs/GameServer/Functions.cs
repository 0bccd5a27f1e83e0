// Stand-in for the game server: the older requestXxx custom code functions, answered with
// the same data and handlers as the matching RequestModes (their body keys differ).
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
		static readonly Dictionary<string, Func<JObject, JToken>> Functions = new Dictionary<string, Func<JObject, JToken>>();

		static JObject Empty(Func<JObject, JToken> f, JObject i) { f(i); return new JObject(); }

		static JObject Renamed(JObject i, params string[] fromTo)
		{
			var o = (JObject)i.DeepClone();
			for (int n = 0; n < fromTo.Length; n += 2) o[fromTo[n + 1]] = i[fromTo[n]];
			return o;
		}

		static void AddFunctions()
		{
			var f = Functions;
			f["requestRegister"] = i => Register(Renamed(i, "userName", "pname", "userPassword", "ppass", "userEmail", "pmail", "reset", "preset"));
			f["requestMapInfo"] = MapInfo;
			f["requestDungeonPopupInfo"] = i =>
			{
				var q = Quest(S(i["qid"]));
				var qp = QuestProgress(S(i["pid"]), S(i["qid"]));
				return new JObject { { "desc", q["desc"] }, { "rewards", ItemInfos(Array(q["rewards"])) }, { "exp", q["earned_exp"] }, { "minLvl", q["mlvl"] },
					{ "maxLvl", Data("balance")["level_max"] }, { "floors", q["floors"] }, { "reached", qp["reached"] }, { "status", qp["status"] }, { "cols", new JArray() }, { "pacts", new JArray() } };
			};
			f["requestEnterAdventureInfo"] = i => EnterQuest(i)["adv"] ?? new JObject();
			f["requestEnterDungeonInfo"] = i => EnterQuest(i)["dng"] ?? new JObject();
			f["requestExploreDungeonQuest"] = i => { var q = Quest(S(i["qid"])); return new JObject { { "questId", q["qid"] }, { "cost", q["stamina_cost"] } }; };
			f["requestExploreDungeonQuestConfirm"] = Explore;
			f["requestCustomBattleInfo"] = Explore;
			f["notifyEnterNextDungeonFloor"] = i => Empty(NextFloor, i);
			f["requestGetFloorExp"] = i => new JObject { { "earned_exp", Quest(S(i["qid"]))["earned_exp"] } };
			f["requestUpdateQuestProgress"] = i => Empty(UpdateQuest, i);
			f["requestDungeonClaimRewards"] = ClaimRewards;
			f["requestCompleteDungeon"] = i => Empty(CompleteQuest, i);
			f["requestLeaveQuest"] = i => Empty(LeaveQuest, i);
			f["requestUpdateStamina"] = i => { var p = Player(S(i["pid"])); p["stamina"] = I(i["stm"]); SavePlayer(S(i["pid"]), p); return new JObject(); };
			f["requestTeleportToFloor"] = i =>
			{
				var q = Quest(S(i["qid"]));
				return new JObject { { "name", q["title"] }, { "desc", q["desc"] }, { "image", q["skin"] }, { "cost", q["teleportPrice"] }, { "have", Player(S(i["pid"]))["gems"] } };
			};
			f["requestTeleportToFloorConfirm"] = i =>
			{
				var q = Quest(S(i["qid"]));
				var qp = QuestProgress(S(i["pid"]), S(i["qid"]));
				return new JObject { { "name", q["title"] }, { "desc", q["desc"] }, { "image", q["skin"] }, { "have", Player(S(i["pid"]))["gems"] }, { "floor", Floor(q, qp) } };
			};
			f["requestWaveInfo"] = i =>
			{
				var waves = Waves(Quest(S(i["qid"])), S(i["dqid"]));
				int n = Math.Max(0, Math.Min(I(i["wind"]), waves.Count() - 1));
				return Data("waves")[S(waves[n])];
			};
			f["requestPvEBattleInfo"] = i => Battle(S(i["pid"]), Quest(S(i["qid"])), null);
			f["requestPvABattle"] = i => Battle(S(i["pid"]), null, S(i["tid"]));
			f["requestBattlePvA"] = i => new JObject { { "battleInfo", Battle(S(i["pid0"]), null, S(i["pid1"])) } };
			f["notifyBattleWon"] = i => NotifyBattle(new JObject { { "notifyBattle", i } });
			f["notifyBattleLost"] = i => NotifyBattle(new JObject { { "notifyBattle", i } });
			f["requestUpdateUnitStats"] = i =>
			{
				string pid = S(i["pid"]);
				foreach (var d in Array(i["unitsData"]))
				{
					var u = Unit(pid, S(d["uid"]));
					if (u != null) foreach (var pr in ((JObject)d).Properties().Where(pr => pr.Name != "uid")) u[pr.Name] = pr.Value;
				}
				return new JObject { { "units", UnitList(pid) } };
			};
			f["requestApplyPlayerEffects"] = i => { Units(S(i["pid"]))["actions"] = Array(i["actions"]); return new JObject { { "actions", Units(S(i["pid"]))["actions"] } }; };
			f["requestPlayerEffects"] = i => new JObject { { "actions", Units(S(i["pid"]))["actions"] } };
			f["requestUnitInfoList"] = i => new JObject { { "units", UnitList(S(i["pid"])) }, { "actions", Units(S(i["pid"]))["actions"] } };
			f["requestStatusBarInfo"] = StatusBarInfo;
			f["requestUpdatePlayerProfile"] = i =>
			{
				var p = Player(S(i["pid"]));
				if (S(i["name"]) != null) p["name"] = Encoded(S(i["name"]));
				p["gems"] = I(p["gems"]) + I(i["addGems"]);
				p["coins"] = I(p["coins"]) + I(i["addGold"]);
				SavePlayer(S(i["pid"]), p);
				return new JObject();
			};
			f["requestRefillStamina"] = i => new JObject { { "options", new JArray(new JObject { { "name", "full" }, { "stamina", Data("balance")["stamina_max"] }, { "gems", Data("balance")["revive_gems"] }, { "time", 0 } }) } };
			f["requestRefillGold"] = i => new JObject { { "options", new JArray(Data("shop")["convertPacks"].Select(c => new JObject { { "name", c["pack_id"] }, { "gems", c["gems"] }, { "time", 0 } })) } };
			f["requestRefillStaminaConfirm"] = i =>
			{
				RefillStamina(i);
				var p = Player(S(i["pid"]));
				return new JObject { { "name", S(i["oid"]) }, { "stamina", p["stamina"] }, { "max_stamina", Data("balance")["stamina_max"] }, { "gems", p["gems"] }, { "time", 0 } };
			};
			f["requestRefillGoldConfirm"] = i => new JObject { { "name", S(i["oid"]) }, { "gems", Player(S(i["pid"]))["gems"] }, { "time", 0 } };
			f["requestMercenaries"] = Mercenaries;
			f["requestHireMercenary"] = i => Empty(MercenariesSave, Renamed(i, "uids", "bunits"));
			f["requestRevealToken"] = i =>
			{
				var item = ItemInfo(S(i["tid"]), 1);
				return new JObject { { "itemGained", item }, { "inventory", ItemInfos(Array(Bag(Player(S(i["pid"])))["items"])) } };
			};
			f["requestInventoryToogleEquip"] = i => Empty(ToggleEquip, new JObject { { "pid", i["pid"] }, { "equipedItems", i["items"]?["eitems"] }, { "unequipedItems", i["items"]?["uitems"] } });
			f["requestInventoryUseItem"] = i => UseItems(new JObject { { "notifyBattle", Renamed(i, "items", "itemsUsed", "unitsData", "units") } });	// the potions drunk, and the health they left (stats: HP)
			f["requestConsumeItem"] = i =>
			{
				AddItems(Player(S(i["pid"])), new[] { new JObject { { "id", i["itemId"] }, { "cnt", 1 } } }, -1);
				return new JObject { { "units", UnitList(S(i["pid"])) }, { "item", ItemInfo(S(i["itemId"]), 1) }, { "squadName", S(i["squad"]) } };
			};
			f["requestCheckInventoryFull"] = i => { var bag = Bag(Player(S(i["pid"]))); return new JObject { { "ic", bag["items"].Count() }, { "is", bag["size"] } }; };
			f["requestVaultItems"] = VaultItems;
			f["requestVaultAddSlots"] = VaultAddSlots;
			f["requestVaultUpdate"] = i =>
			{
				var p = Player(S(i["pid"]));
				Vault(S(i["pid"]))["items"] = Array(i["vlt"]);
				var bag = Bag(p);
				bag["items"] = Array(i["inv"]);
				SaveBag(p, bag);
				return new JObject();
			};
			f["requestShopItems"] = Modes[29];
			f["requestSaveShopItems"] = i => Empty(ShopSave, new JObject { { "pid", i["pid"] }, { "bitems", new JArray(Array(i["items"]).Concat(Array(i["epacks"])).Select(x => new JObject { { "id", x["id"] }, { "cnt", x["c"] } })) } });
			f["requestTempleItems"] = Modes[22];
			f["requestTempleUpdateUnitStats"] = i => Empty(TempleUpdate, Renamed(i, "unitsData", "tunits"));
			f["requestTrainingItems"] = Modes[31];
			f["requestSaveUnitsLevelUp"] = i => Empty(TrainingSave, Renamed(i, "unitsData", "tdata", "coins", "spentCoins"));
			f["requestTavernUpdateParty"] = i => Empty(TavernParty, Renamed(i, "units", "uslots"));
			f["requestBlacksmithSchematics"] = SmithSchemas;
			f["requestBlacksmithAddSchematicSlots"] = SmithAddSlots;
			f["requestBlacksmithCraftSchematic"] = i => SmithCraft(Renamed(i, "ci", "ciid"));
			f["requestBlacksmithLearnSchematic"] = i => Empty(x => SmithLearn(x, true), Renamed(i, "ci", "ciid"));
			f["requestBlacksmithDeleteSchematic"] = i => Empty(x => SmithLearn(x, false), Renamed(i, "ci", "ciid"));
			f["requestBlacksmithLevelUp"] = i =>
			{
				var sm = Smith(S(i["pid"]));
				var next = Data("schematics")["levels"].FirstOrDefault(l => I(l["l"]) == I(sm["bLvl"]) + 1);
				if (next == null) throw new App42Exception("Blacksmith is at its highest level", 400, 4004);
				var p = Player(S(i["pid"]));
				if (I(p["coins"]) < I(next["p"])) throw new App42Exception("Not enough coins", 400, 4005);
				p["coins"] = I(p["coins"]) - I(next["p"]);
				SavePlayer(S(i["pid"]), p);
				sm["bLvl"] = next["l"];
				return new JObject { { "bsl", sm["bLvl"] } };
			};
			f["requestConvertPacks"] = i => new JObject { { "packs", Data("shop")["convertPacks"] } };
			f["requestConvertPackBuy"] = i =>
			{
				var pack = Data("shop")["convertPacks"].FirstOrDefault(c => S(c["pack_id"]) == S(i["pack_id"]));
				if (pack == null) throw new App42Exception("Pack not found", 400, 4006);
				var p = Player(S(i["pid"]));
				if (I(p["gems"]) < I(pack["gems"])) throw new App42Exception("Not enough gems", 400, 4007);
				p["gems"] = I(p["gems"]) - I(pack["gems"]);
				p["coins"] = I(p["coins"]) + I(pack["coins"]);
				SavePlayer(S(i["pid"]), p);
				return new JObject();
			};
			f["requestInventoryForUnit"] = Inventory;
			f["requestCollections"] = i => new JObject { { "collections", new JArray(DocumentStore.Collections(Db)) } };
			f["requestLogin"] = i =>
			{
				var found = DocumentStore.ByKeyValue(Db, "players", "name", Encoded(S(i["userName"]) ?? "")).FirstOrDefault();
				if (found == null || S(Player(found.GetDocId())["pass"]) != S(i["userPassword"]))
					return new JObject { { "err", "txt_login_error_wrong" } };
				return new JObject { { "uid", JObject.Parse(found.GetJsonDoc())["uid"] }, { "pid", found.GetDocId() }, { "err", "" } };
			};
		}
	}
}

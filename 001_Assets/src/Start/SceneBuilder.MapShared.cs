/*
 * Builds the Map scene's shared layer and holds the small helpers the scene builders use. The
 * helpers wrap Child and ChBt to make named children carrying the components a role needs:
 * buttons, labels, sprites, popups and scroll lists. BuildMapShared adds the main camera, the top
 * and fast menus, the unit-info pager, and the background and splash objects. It then calls
 * BuildCityPopup and BuildHubPopups, which make each hub popup, wire its labels and buttons into
 * the popup's component and give each button its action. TapName renames rows at run time after
 * what they show.
 */
using System;
using UnityEngine;
using TMPro;

// Scene Map, the shared parts under MapIScene: camera, top menu, fast menu, the hub's popups,
// AEUnitInfo, SceneBackgroundController, SplashOverlay. Every chamber's Enter/Exit reaches them.
public static partial class SceneBuilder
{
	/// <summary>A prefab: an object (named as the path's last part) registered for Resources.Load before its components are added (they wake on Instantiate).</summary>
	static GameObject Prefab(string path)
	{
		// The name is the part after the last '/': for "ui/_panel" it is "_panel", and with no '/'
		// LastIndexOf gives -1, so the whole path is kept.
		var go = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
		Resources.Register(path, go);
		return go;
	}

	/// <summary>A tappable button of the given class: tk2dUIItem, collider, sprite.</summary>
	static T Btn<T>(GameObject parent, string name, Action<T> set = null) where T : ALTEVEL.Button
	{
		// ChBt is also asked for a tk2dSprite. When set is given, it runs on the finished button,
		// so it can fill fields and add children.
		T b = ChBt<T>(parent, name, typeof(tk2dSprite));
		if (set != null) set(b);
		return b;
	}

	/// <summary>The premium popup's list of gem packages: a row shows one ("lb_gem_pack"), its "bt_gem_pack" buys it.</summary>
	static void PremiumPacks(GameObject prem)
	{
		GameObject row;
		// ChScroll hands back the row sample through row, and the gem label and buy button are
		// added to it, so every row made from it carries them.
		prem.GetComponent<BuyPremiumPopUp>().scrollView = ChScroll(prem, "gem_packs", 3, out row);
		Lb(row, "lb_gem_pack");
		Btn<ALTEVEL.Button>(row, "bt_gem_pack");
	}

	static TextMeshPro Lb(GameObject parent, string name) { return Child<TextMeshPro>(parent, name); }
	static tk2dSprite Spr(GameObject parent, string name) { return Child<tk2dSprite>(parent, name); }

	/// <summary>A popup by id: its components, then AEPopup (built active so that it registers; its Start, the last, hides it).</summary>
	static GameObject Popup(GameObject parent, string id, params Type[] components)
	{
		// The popup's id is also its object's name, and AEPopup is added after the requested
		// components.
		GameObject go = Child(parent, id, components);
		go.AddComponent<AEPopup>().id = id;
		return go;
	}

	/// <summary>An AEScrollViewHandler over a scrollable area; rows are clones of rowSample (null: the caller sets it).</summary>
	static AEScrollViewHandler Scroll(GameObject parent, string name, GameObject rowSample, float visible, float extend)
	{
		GameObject go = Child(parent, name, typeof(tk2dUIScrollableArea));
		var area = go.GetComponent<tk2dUIScrollableArea>();
		// VisibleAreaLength takes visible and itemExtend takes extend, both straight from the
		// caller.
		area.VisibleAreaLength = visible;
		var h = go.AddComponent<AEScrollViewHandler>();
		h.ScrollView = area;
		h.itemExtend = extend;
		// A given rowSample is moved under the scroll object with worldPositionStays false, so it
		// keeps its local position values.
		if (rowSample != null) { rowSample.transform.SetParent(go.transform, false); h.rowSample = rowSample; }
		return h;
	}

	static partial void BuildMapShared(GameObject scene)
	{
		GameObject cam = Child(scene, "Main Camera", typeof(Camera), typeof(CameraManager));
		// The MainCamera tag is what makes this camera Camera.main.
		cam.tag = "MainCamera";
		cam.GetComponent<Camera>().orthographicSize = 20;
		cam.GetComponent<CameraManager>().overAll = Child(cam, "overAll");

		BuildTopMenu(scene);
		BuildFastMenu(scene);

		var unitInfo = Child<AEUnitInfo>(scene, "AEUnitInfo");
		// a page a unit: its picture, the way to the previous and next unit, its six equipment slots
		var page = Child<AEUnitInfoListUnitUI>(unitInfo.gameObject, "unit_page");
		page.icon = Child<SpriteRenderer>(page.gameObject, "icon");
		page.bt_prev = Child(page.gameObject, "bt_prev");
		page.bt_next = Child(page.gameObject, "bt_next");
		// One helper makes a slot and its icon, so all six slots are wired the same way.
		Func<string, AEUnitInfoListSlotUI> slot = name => { var s = Child<AEUnitInfoListSlotUI>(page.gameObject, name); s.icon = Child<SpriteRenderer>(s.gameObject, "icon"); return s; };
		page.slotLeft0 = slot("slotLeft0"); page.slotLeft1 = slot("slotLeft1"); page.slotLeft2 = slot("slotLeft2");
		page.slotRight0 = slot("slotRight0"); page.slotRight1 = slot("slotRight1"); page.slotRight2 = slot("slotRight2");
		// The unit page becomes the row sample of the units list.
		unitInfo.scrollView = Scroll(unitInfo.gameObject, "units", page.gameObject, 1, 1);

		var bg = Child<SceneBackgroundController>(scene, "SceneBackground");
		bg.bg_map = Spr(bg.gameObject, "bg_map").gameObject;

		var splash = Child<SplashOverlay>(scene, "SplashOverlay");
		splash.cover = Child<SpriteRenderer>(splash.gameObject, "cover");

		BuildCityPopup(scene);
		BuildHubPopups(scene);
	}

	static void BuildTopMenu(GameObject scene)
	{
		var top = Child<AETopMenu>(scene, "TopMenu");
		GameObject t = top.gameObject;
		top.bt_back = Btn<AETopMenuButton>(t, "bt_back", b => { b.action = AETopMenuButton.Action.LeaveScene; b.glow = Spr(b.gameObject, "glow"); }).gameObject;

		top.stamina_layout = Child(t, "stamina_layout");
		// The AETopMenuStamina object is made under stamina_layout, but its label is the layout's
		// own lb_stamina child, a sibling of it rather than a child.
		Child<AETopMenuStamina>(top.stamina_layout, "stamina").lb_stamina = Lb(top.stamina_layout, "lb_stamina");
		Btn<AETopMenuButton>(top.stamina_layout, "bt_stamina", b => b.action = AETopMenuButton.Action.ShowPopupStaminaRefill);

		var gems = Child<AETopMenuGems>(t, "gems");
		gems.icon = Spr(gems.gameObject, "icon");
		gems.lb_gems_count = Lb(gems.gameObject, "lb_gems");
		gems.lb_anim_change = Lb(gems.gameObject, "lb_gems_change");
		gems.icon_anim_change = Spr(gems.gameObject, "icon_change");
		Btn<AETopMenuButton>(gems.gameObject, "bt_gems", b => b.action = AETopMenuButton.Action.ShowPopupPremiumCurrency);

		var gold = Child<AETopMenuGold>(t, "gold");
		gold.goldQuantity = Lb(gold.gameObject, "lb_gold");
		gold.lb_anim_change = Lb(gold.gameObject, "lb_gold_change");
		gold.icon_anim_change = Spr(gold.gameObject, "icon_change");

		var level = Child<AETopMenuLevel>(t, "level");
		level.lb_level = Lb(level.gameObject, "lb_level");
		level.mask = Child<tk2dUIMask>(level.gameObject, "exp_mask");
		level.rank = Spr(level.gameObject, "rank");
		Btn<AETopMenuButton>(level.gameObject, "bt_profile", b => b.action = AETopMenuButton.Action.ShowPopupPlayerInfo);

		Btn<AETopMenuButton>(t, "bt_facebook", b => b.action = AETopMenuButton.Action.GoFacebook);
		Btn<AETopMenuButton>(t, "bt_twitter", b => b.action = AETopMenuButton.Action.GoTwitter);
		Btn<AETopMenuButton>(t, "bt_youtube", b => b.action = AETopMenuButton.Action.GoYoutube);

		top.notifyHandler = Child<AETopMenuNotifyHandler>(t, "notify");
		// The one notify item points back at its handler, and the handler's item list holds just
		// this item.
		var item = Btn<AETopMenuNotifyItemUI>(top.notifyHandler.gameObject, "bt_notify", b => b.handler = top.notifyHandler);
		GameObject redGo = Child(item.gameObject, "red");
		item.red = redGo.AddComponent<RedNotifier>();
		item.red.lb_count = Lb(redGo, "lb_count");
		item.red_bg = Child(item.gameObject, "red_bg");
		// The timer label sits under a timer child of the item, not directly under it.
		item.lb_timer = Lb(Child(item.gameObject, "timer"), "lb_timer");
		top.notifyHandler.items = new System.Collections.Generic.List<AETopMenuNotifyItemUI> { item };
	}

	static void BuildFastMenu(GameObject scene)
	{
		var fast = Child<FastMenu>(scene, "FastMenu");
		// The button becomes the fast menu's row sample with glow, icon and text children, and
		// TapName renames each row fm_<action>.
		var row = Btn<FastMenuButton>(fast.gameObject, "fm_button", b => b.glow = Spr(b.gameObject, "glow"));
		Spr(row.gameObject, "icon");
		Lb(row.gameObject, "txt");
		row.gameObject.AddComponent<TapName>();
		fast.scrollView = Scroll(fast.gameObject, "buttons", row.gameObject, 30, 6);
		// Made horizontal after Scroll returns; Scroll itself sets no direction.
		fast.scrollView.horizontal = true;
		fast.healTrail = Child(fast.gameObject, "healTrail");
	}

	static void BuildCityPopup(GameObject scene)
	{
		GameObject pop = Popup(scene, "city_popup", typeof(MapCityPopup));
		var city = pop.GetComponent<MapCityPopup>();
		city.chamber_icon = Spr(pop, "chamber_icon");
		city.lb_title = Lb(pop, "lb_title");
		city.lb_desc = Lb(pop, "lb_desc");
		GameObject rooms = Child(pop, "rooms");
		// The room button is kept as firstItemSample. Its bg and locker are stored as Transforms,
		// the rest as sprites and a label.
		city.firstItemSample = Btn<MapCityItemUI>(rooms, "room", b =>
		{
			b.bg = Child(b.gameObject, "bg").transform;
			b.icon = Spr(b.gameObject, "icon");
			b.glow = Spr(b.gameObject, "glow");
			b.glow_selected = Spr(b.gameObject, "glow_selected");
			b.lb_name = Lb(b.gameObject, "lb_name");
			b.locker = Child(b.gameObject, "locker").transform;
		});
		Btn<MapCityPopupButton>(pop, "bt_go", b => { b.action = MapCityPopupButton.Action.Go; b.glow = Spr(b.gameObject, "glow"); });
		Btn<MapCityPopupButton>(pop, "bt_prev", b => b.action = MapCityPopupButton.Action.Previous);
		Btn<MapCityPopupButton>(pop, "bt_next", b => b.action = MapCityPopupButton.Action.Next);
		Btn<MapCityPopupButton>(pop, "bt_cancel", b => b.action = MapCityPopupButton.Action.Cancel);
	}

	static UniversalSprite USpr(GameObject parent, string name)
	{
		// The child gets tk2dSprite and UniversalSprite together, and only the UniversalSprite is
		// returned.
		return Child(parent, name, typeof(tk2dSprite), typeof(UniversalSprite)).GetComponent<UniversalSprite>();
	}

	/// <summary>The reward list of a quest popup: rows are MapQuestInfoPopUpRewardButtons ("reward_0"...).</summary>
	static AEScrollViewHandler Rewards(GameObject pop, string name, bool adventure)
	{
		// The reward button becomes the list's row sample, and adventure is stored on it as
		// advOrDungRoot: true for quest_info, false for dungeon_info. TapName renames each row
		// reward_<index>.
		var row = Btn<MapQuestInfoPopUpRewardButton>(pop, "reward", b =>
		{
			b.advOrDungRoot = adventure;
			b.icon = USpr(b.gameObject, "icon");
			b.rarity = Spr(b.gameObject, "rarity");
			b.lb_count = Lb(b.gameObject, "lb_count");
			b.gameObject.AddComponent<TapName>();
		});
		var h = Scroll(pop, name, row.gameObject, 12, 3);
		// Reward lists scroll horizontally, set after Scroll returns.
		h.horizontal = true;
		return h;
	}

	static void BuildHubPopups(GameObject scene)
	{
		// quest_info: a quest's description, level, exp range and rewards; Go starts it.
		GameObject q = Popup(scene, "quest_info", typeof(MapQuestInfoPopUp));
		var qi = q.GetComponent<MapQuestInfoPopUp>();
		qi.quest_icon = Spr(q, "quest_icon");
		qi.lb_title = Lb(q, "lb_title");
		qi.scrollDesc = Child<tk2dUIScrollableArea>(q, "desc");
		// The description label is a child of the scrollable area, not of the popup.
		qi.lb_desc = Lb(qi.scrollDesc.gameObject, "lb_desc");
		qi.lb_dificulty = Lb(q, "lb_level");
		qi.lb_exp = Lb(Child(q, "exp"), "lb_exp");
		qi.npc_bg = IconRenderer(q, "npc_bg");
		qi.npc_icon = IconRenderer(q, "npc_icon");
		qi.scrollViewRewards = Rewards(q, "rewards", true);
		qi.rii = Child(q, "reward_info");
		qi.rii_title = Lb(qi.rii, "lb_title");
		// Three description labels, lb_desc0 to lb_desc2, kept in order in one array.
		qi.rii_descs = new[] { Lb(qi.rii, "lb_desc0"), Lb(qi.rii, "lb_desc1"), Lb(qi.rii, "lb_desc2") };
		qi.rii_count = Lb(qi.rii, "lb_count");
		qi.rii_icon = USpr(qi.rii, "icon");
		qi.rii_rarity = Spr(qi.rii, "rarity");
		// bt_reward_back is a reward button without TapName, and its advOrDungRoot is left unset.
		Btn<MapQuestInfoPopUpRewardButton>(qi.rii, "bt_reward_back", b => { b.icon = USpr(b.gameObject, "icon"); b.rarity = Spr(b.gameObject, "rarity"); b.lb_count = Lb(b.gameObject, "lb_count"); });
		Btn<MapButton>(q, "bt_go_quest", b => b.action = MapButton.Action.GoQuest);
		Btn<MapButton>(q, "bt_close_quest", b => b.action = MapButton.Action.CloseQuestInfo);

		// dungeon_info: a dungeon's description, level range, rewards and collections.
		GameObject d = Popup(scene, "dungeon_info", typeof(MapDungeonInfoPopUp));
		var di = d.GetComponent<MapDungeonInfoPopUp>();
		di.lb_title = Lb(d, "lb_title");
		di.scrollDesc = Child<tk2dUIScrollableArea>(d, "desc");
		di.lb_desc = Lb(di.scrollDesc.gameObject, "lb_desc");
		di.lb_dificulty = Lb(d, "lb_level");
		di.lb_exp = Lb(d, "lb_exp");
		di.npc_bg = IconRenderer(d, "npc_bg");
		di.npc_icon = IconRenderer(d, "npc_icon");
		di.scrollViewLastRewards = Rewards(d, "rewards", false);
		var col = Btn<MapQuestInfoPopUpCollectionButton>(d, "collection", b => { b.icon = USpr(b.gameObject, "icon"); b.rarity = Spr(b.gameObject, "rarity"); });
		// The collection button becomes the collections list's row sample.
		di.scrollViewCollections = Scroll(d, "collections", col.gameObject, 12, 3);
		// Only the label's GameObject is stored, not the TextMeshPro.
		di.lb_collections_comming_soon = Lb(d, "lb_collections_soon").gameObject;
		di.rii = Child(d, "reward_info");
		di.rii_title = Lb(di.rii, "lb_title");
		di.rii_count = Lb(di.rii, "lb_count");
		di.rii_descs = new[] { Lb(di.rii, "lb_desc0"), Lb(di.rii, "lb_desc1"), Lb(di.rii, "lb_desc2") };
		di.rii_icon = USpr(di.rii, "icon");
		di.rii_rarity = Spr(di.rii, "rarity");
		di.cii = Child(d, "collection_info");
		di.cii_title = Lb(di.cii, "lb_title");
		di.cii_desc = Lb(di.cii, "lb_desc");
		di.cii_icon = USpr(di.cii, "icon");
		di.cii_rarity = Spr(di.cii, "rarity");
		Btn<MapButton>(d, "bt_dungeon_go", b => b.action = MapButton.Action.DungeonGo);
		// The go button's label lives on a separate bt_dungeon_go_label object beside the button.
		di.lb_bt_go_tp = Lb(Child(d, "bt_dungeon_go_label"), "lb_go");
		Btn<MapButton>(d, "bt_dungeon_close", b => b.action = MapButton.Action.DungeonClose);

		// The last campaign quest, the teleport-break warning and the way back to a teleported dungeon.
		GameObject last = Popup(scene, "last_quest", typeof(MapLastQuestPopup));
		var lq = last.GetComponent<MapLastQuestPopup>();
		lq.lb_title = Lb(last, "lb_title");
		lq.lb_desc = Lb(last, "lb_desc");
		lq.lb_difficulty = Lb(last, "lb_level");
		lq.quest_icon = Spr(last, "quest_icon");
		lq.npc_icon = IconRenderer(last, "npc_icon");
		lq.npc_bg = IconRenderer(last, "npc_bg");
		Btn<MapButton>(last, "bt_last_dismiss", b => b.action = MapButton.Action.LastCampainDismiss);
		// The last-quest popup and the teleport-break label below are stored on mapChamber rather
		// than on a popup component of their own.
		mapChamber.lastCampainPop = lq;

		// teleport_break has no component besides AEPopup; its buttons carry MapButton actions.
		GameObject tb = Popup(scene, "teleport_break");
		mapChamber.lb_teleport_break_desc = Lb(tb, "lb_desc");
		Btn<MapButton>(tb, "bt_teleport_break_ok", b => b.action = MapButton.Action.TeleportBreakOk);
		Btn<MapButton>(tb, "bt_teleport_break_cancel", b => b.action = MapButton.Action.TeleportBreakCancel);

		// The same teleport_back popup and buttons the City scene builds in its HUD.
		GameObject back = Popup(scene, "teleport_back", typeof(TeleportBackPopup));
		back.GetComponent<TeleportBackPopup>().lb_desc = Lb(back, "lb_desc");
		Btn<TeleportBackPopupButton>(back, "bt_teleport_back_go", b => b.action = TeleportBackPopupButton.Action.Go);
		Btn<TeleportBackPopupButton>(back, "bt_teleport_back_cancel", b => b.action = TeleportBackPopupButton.Action.Cancel);

		// settings: music and sfx toggles, the version, a debug panel.
		GameObject set = Popup(scene, "settings", typeof(SettingsPopUp));
		var sp = set.GetComponent<SettingsPopUp>();
		sp.lb_music = Lb(set, "lb_music");
		sp.lb_sfx = Lb(set, "lb_sfx");
		sp.lb_version = Lb(set, "lb_version");
		sp.panel_debug = Child(set, "panel_debug");
		Btn<SettingsPopUpButton>(set, "bt_music", b => b.action = SettingsPopUpButton.Action.ToogleMusic);
		Btn<SettingsPopUpButton>(set, "bt_sfx", b => b.action = SettingsPopUpButton.Action.ToogleSFX);
		Btn<SettingsPopUpButton>(set, "bt_settings_close", b => b.action = SettingsPopUpButton.Action.Dismiss);
		Btn<SettingsPopUpButton>(set, "bt_debug", b => b.action = SettingsPopUpButton.Action.ShowDebugView);
		// Adds one debug button, named bt_<value>, for each enum value whose name starts with
		// DEBUG_, plus HideDebugView. A new DEBUG_ value gets its button with no change here. The
		// foreach variable a is captured per iteration, so each button keeps its own action.
		foreach (SettingsPopUpButton.Action a in System.Enum.GetValues(typeof(SettingsPopUpButton.Action)))
			if (a.ToString().StartsWith("DEBUG_") || a == SettingsPopUpButton.Action.HideDebugView)
				Btn<SettingsPopUpButton>(sp.panel_debug, "bt_" + a, b => b.action = a);

		// stamina_refill: restore the stamina for gems.
		GameObject st = Popup(scene, "stamina_refill", typeof(StaminaRefillPopup));
		var sr = st.GetComponent<StaminaRefillPopup>();
		sr.desc = Lb(st, "lb_desc");
		sr.price = Lb(st, "lb_price");
		// An orange-yellow colour: red 1, green 0.8, blue 0.2.
		sr.tc = new Color(1, 0.8f, 0.2f);
		// Both buttons also keep their own label child in their label field.
		Btn<StaminaRefillPopupButton>(st, "bt_stamina_close", b => { b.action = StaminaRefillPopupButton.Action.Dismiss; b.label = Lb(b.gameObject, "label"); });
		Btn<StaminaRefillPopupButton>(st, "bt_stamina_restore", b => { b.action = StaminaRefillPopupButton.Action.DismissRestore; b.label = Lb(b.gameObject, "label"); });

		// player_profile: rank, level, experience; the name is changed in save_name.
		GameObject pr = Popup(scene, "player_profile", typeof(PlayerProfilePopup));
		var pp = pr.GetComponent<PlayerProfilePopup>();
		pp.lb_plr_name = Lb(pr, "lb_name");
		pp.lb_rank = Lb(pr, "lb_rank");
		pp.lb_lvl = Lb(pr, "lb_level");
		pp.lb_exp = Lb(pr, "lb_exp");
		pp.xpBar = Child<AEProgressBar>(pr, "exp_bar");
		pp.xpBar.fill = Spr(pp.xpBar.gameObject, "fill").transform;
		pp.icon = Spr(pr, "rank_icon");
		Btn<PlayerProfilePopupButton>(pr, "bt_profile_close", b => b.action = PlayerProfilePopupButton.Action.Dismiss);
		Btn<PlayerProfilePopupButton>(pr, "bt_change_name", b => b.action = PlayerProfilePopupButton.Action.ChangeNamePop);

		GameObject sn = Popup(scene, "save_name", typeof(AEPopupSavePlayerName));
		var save = sn.GetComponent<AEPopupSavePlayerName>();
		// The input field's object carries a tk2dUIItem and a TextMeshPro beside AEInputField.
		save.input_name = Child(sn, "input_name", typeof(tk2dUIItem), typeof(TextMeshPro), typeof(AEInputField)).GetComponent<AEInputField>();
		// Saving goes through del_OnClick straight to save.Save, not through an action value.
		Btn<ALTEVEL.Button>(sn, "bt_save_name", b => b.del_OnClick = save.Save);

		// no_funds and the premium shop (its store answers unpaid: nothing is bought).
		GameObject nf = Popup(scene, "no_funds", typeof(AENoFunds));
		nf.GetComponent<AENoFunds>().lb_title = Lb(nf, "lb_title");
		Btn<AENoFundsButton>(nf, "bt_no_funds_close", b => b.action = AENoFundsButton.Action.Dismiss);
		Btn<AENoFundsButton>(nf, "bt_premium_shop", b => b.action = AENoFundsButton.Action.GoPremiumShop);

		GameObject prem = Popup(scene, "premium", typeof(BuyPremiumPopUp));
		// The title label's text is set to premium_shop.
		Lb(prem, "lb_title").text = "premium_shop";
		var premium = prem.GetComponent<BuyPremiumPopUp>();
		// The lambda reads premium.Popup only when clicked, not while building.
		Btn<ALTEVEL.Button>(prem, "bt_premium_close", b => b.del_OnClick = () => premium.Popup.Hide());
		PremiumPacks(prem);

		// The temple's heal, shown on the map when the squad was hurt.
		GameObject te = Popup(scene, "temple_effect", typeof(TemplePopupEffectApplied));
		var tpe = te.GetComponent<TemplePopupEffectApplied>();
		tpe.lb_title_top = Lb(te, "lb_title_top");
		tpe.lb_title = Lb(te, "lb_title");
		tpe.lb_desc = Lb(te, "lb_desc");
		tpe.uicon = ChUniversal(te, "icon"); // the temple sets a tk2d name or a skill sprite on it
		// voidItem is the tk2dUIItem on the separate bt_heal_ok child, not on the OK button below.
		te.GetComponent<AEPopup>().voidItem = Child<tk2dUIItem>(te, "bt_heal_ok");
		// The OK button's glow is stored as a GameObject, not a sprite.
		Btn<TemplePopupEffectAppliedButton>(te, "bt_temple_effect_ok", b => b.glow = Spr(b.gameObject, "glow").gameObject);
	}
}

/// <summary>Start code: names a list row or grid cell after what it shows ("fm_City", "reward_0", "city_Guilds", an encounter's
/// "enc_X_Y" with its "cover_X_Y") so that a person can tap it by name.</summary>
public class TapName : MonoBehaviour
{
	/// <summary>
	/// Runs every frame after Update, so a name follows the current action, index or encounter. The
	/// checks run in order, and a later match overwrites an earlier one's name.
	/// </summary>
	void LateUpdate()
	{
		var fm = GetComponent<FastMenuButton>();
		if (fm != null) name = "fm_" + fm.action;
		var rw = GetComponent<MapQuestInfoPopUpRewardButton>();
		if (rw != null) name = "reward_" + rw.index;
		var city = GetComponent<CityButton>();
		if (city != null) name = "city_" + city.action;
		var cell = GetComponent<QuestEncounterUI>();
		// A cell with no encounter, or a row that is not a cell, stops here, keeping its name and
		// its cover's.
		if (cell == null || cell.Encounter == null) return;
		// An encounter cell is renamed enc_X_Y, and its cover button cover_X_Y; for X 2 and Y 5
		// that gives enc_2_5 and cover_2_5.
		name = "enc_" + cell.Encounter.X + "_" + cell.Encounter.Y;
		cell.bt_cover.name = "cover_" + cell.Encounter.X + "_" + cell.Encounter.Y;
	}
}

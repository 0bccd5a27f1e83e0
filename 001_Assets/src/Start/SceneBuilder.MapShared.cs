using System;
using UnityEngine;
using TMPro;

// Scene Map, the shared parts under MapIScene: camera, top menu, fast menu, the hub's popups,
// AEUnitInfo, SceneBackgroundController, SplashOverlay. Every chamber's Enter/Exit reaches them.
public static partial class SceneBuilder
{
	/// <summary>A prefab: an object registered for Resources.Load before its components are added (they wake on Instantiate).</summary>
	static GameObject Prefab(string path)
	{
		var go = new GameObject(path);
		Resources.Register(path, go);
		return go;
	}

	static void Register_MapShared()
	{
		GameObject red = Prefab("red_notifier");
		red.AddComponent<RedNotifier>().lb_count = Child<TextMeshPro>(red, "lb_count");

		// Analytics and the request overlay/error panel (UIErrorPanel.CheckSelf), when no other part made them.
		if (Resources.Load<GameObject>("_google-analitics") == null) Prefab("_google-analitics").AddComponent<GoogleAnaliticsComponent>();
		if (Resources.Load<GameObject>("_SagaRequestComponent") != null) return;
		GameObject root = Prefab("_SagaRequestComponent");
		root.AddComponent<SagaRequestComponent>();
		var panel = root.AddComponent<UIErrorPanel>();
		panel.canvasGroup = Child<CanvasGroup>(root, "canvas");
		panel.overlay = Child<UnityEngine.UI.Image>(root, "overlay");
		panel.textTooltip = Child<UnityEngine.UI.Text>(root, "tooltip");
		panel.panelConnecting = Child<CanvasGroup>(root, "connecting");
		panel.panelNetworkError = Child<UIPanelRequestError>(root, "error");
		panel.panelNetworkError.textDescription = Child<UnityEngine.UI.Text>(panel.panelNetworkError.gameObject, "description");
		panel.panelNetworkError.buttonRetry = Child<UnityEngine.UI.Button>(panel.panelNetworkError.gameObject, "retry");
		panel.panelNetworkError.buttonRestart = Child<UnityEngine.UI.Button>(panel.panelNetworkError.gameObject, "restart");
		panel.panelNetworkUpdate = Child<UIPanelRequestUpdate>(root, "update");
		panel.panelNetworkUpdate.textDescription = Child<UnityEngine.UI.Text>(panel.panelNetworkUpdate.gameObject, "description");
	}

	/// <summary>A tappable button of the given class: tk2dUIItem, collider, sprite; inspector arrays set.</summary>
	static T Btn<T>(GameObject parent, string name, Action<T> set = null) where T : ALTEVEL.Button
	{
		GameObject go = Child(parent, name, typeof(tk2dUIItem), typeof(BoxCollider2D), typeof(tk2dSprite));
		T b = go.AddComponent<T>();
		b.fadeChildren = new GameObject[0];
		if (set != null) set(b);
		return b;
	}

	static TextMeshPro Lb(GameObject parent, string name) { return Child<TextMeshPro>(parent, name); }
	static tk2dSprite Spr(GameObject parent, string name) { return Child<tk2dSprite>(parent, name); }

	/// <summary>A popup by id (AEPopup on it); built active so that it registers, it hides itself at Start.</summary>
	static GameObject Popup(GameObject parent, string id, params Type[] components)
	{
		GameObject go = Child(parent, id, typeof(AEPopup));
		go.GetComponent<AEPopup>().id = id;
		foreach (Type t in components) go.AddComponent(t);
		return go;
	}

	/// <summary>An AEScrollViewHandler over a scrollable area; rows are clones of rowSample.</summary>
	static AEScrollViewHandler Scroll(GameObject parent, string name, GameObject rowSample, float visible, float extend)
	{
		GameObject go = Child(parent, name, typeof(tk2dUIScrollableArea));
		var area = go.GetComponent<tk2dUIScrollableArea>();
		area.VisibleAreaLength = visible;
		var h = go.AddComponent<AEScrollViewHandler>();
		h.ScrollView = area;
		h.itemExtend = extend;
		if (rowSample != null) { rowSample.transform.SetParent(go.transform, false); h.rowSample = rowSample; }
		return h;
	}

	static partial void BuildMapShared(GameObject scene)
	{
		GameObject cam = Child(scene, "Main Camera", typeof(Camera), typeof(CameraManager));
		cam.tag = "MainCamera";
		cam.GetComponent<Camera>().orthographicSize = 20;
		cam.GetComponent<CameraManager>().overAll = Child(cam, "overAll");

		BuildTopMenu(scene);
		BuildFastMenu(scene);

		var unitInfo = Child<AEUnitInfo>(scene, "AEUnitInfo");
		unitInfo.scrollView = Scroll(unitInfo.gameObject, "units", null, 1, 1);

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
		var item = Btn<AETopMenuNotifyItemUI>(top.notifyHandler.gameObject, "bt_notify", b => b.handler = top.notifyHandler);
		GameObject redGo = Child(item.gameObject, "red");
		item.red = redGo.AddComponent<RedNotifier>();
		item.red.lb_count = Lb(redGo, "lb_count");
		item.red_bg = Child(item.gameObject, "red_bg");
		item.lb_timer = Lb(Child(item.gameObject, "timer"), "lb_timer");
		top.notifyHandler.items = new System.Collections.Generic.List<AETopMenuNotifyItemUI> { item };
	}

	static void BuildFastMenu(GameObject scene)
	{
		var fast = Child<FastMenu>(scene, "FastMenu");
		fast.bts_action = new FastMenuButton.Action[0];
		var row = Btn<FastMenuButton>(fast.gameObject, "fm_button", b => b.glow = Spr(b.gameObject, "glow"));
		Spr(row.gameObject, "icon");
		Lb(row.gameObject, "txt");
		row.gameObject.AddComponent<FastMenuRowName>();
		fast.scrollView = Scroll(fast.gameObject, "buttons", row.gameObject, 30, 6);
		fast.scrollView.horizontal = true;
		fast.healTrail = Child(fast.gameObject, "healTrail");
	}

	static void BuildCityPopup(GameObject scene)
	{
	}

	static void BuildHubPopups(GameObject scene)
	{
	}
}

/// <summary>Start code: names a fast menu row after its action ("fm_City") so that a person can tap it by name.</summary>
public class FastMenuRowName : MonoBehaviour
{
	void LateUpdate() { name = "fm_" + GetComponent<FastMenuButton>().action; }
}

/*
 * Builds the City scene. A HUD root holds the top menu, a fast menu cut down to Squad, Inventory
 * and Leave, and the teleport-back popup. A City root holds SceneCity, whose pager sits on the
 * tagged main camera, plus a scroll camera, one CityMenuItem per room laid out three to a page,
 * the teleport button, and a city list that CityButtonTable fills at start.
 */
using UnityEngine;

// Scene City: the top menu and fast menu, the pager camera over the rooms (CityMenuItems, three to a
// page), the list of the city's places (CityButtonTable), the teleport-back button and its popup.
public static partial class SceneBuilder
{
	static readonly CityMenuItem.Action[] cityRooms = { CityMenuItem.Action.GoBlacksmith, CityMenuItem.Action.GoShop, CityMenuItem.Action.GoShopUnits,
		CityMenuItem.Action.GoTavern, CityMenuItem.Action.GoTemple, CityMenuItem.Action.GoTraining, CityMenuItem.Action.GoVault };

	static void Build_City()
	{
		GameObject hud = Root("HUD");
		BuildTopMenu(hud);
		BuildFastMenu(hud);
		hud.GetComponentInChildren<FastMenu>(true).bts_action = new[] { FastMenuButton.Action.Squad, FastMenuButton.Action.Inventory, FastMenuButton.Action.Leave };

		GameObject back = Popup(hud, "teleport_back", typeof(TeleportBackPopup));
		back.GetComponent<TeleportBackPopup>().lb_desc = Lb(back, "lb_desc");
		Btn<TeleportBackPopupButton>(back, "bt_teleport_back_go", b => b.action = TeleportBackPopupButton.Action.Go);
		Btn<TeleportBackPopupButton>(back, "bt_teleport_back_cancel", b => b.action = TeleportBackPopupButton.Action.Cancel);

		GameObject city = Root("City");
		var scene = city.AddComponent<SceneCity>();
		GameObject pagerGo = Child(city, "pager", typeof(Camera));
		pagerGo.tag = "MainCamera";
		var cam = pagerGo.GetComponent<Camera>();
		cam.orthographicSize = 10;
		pagerGo.transform.localPosition = new Vector3(0, 0, -10);
		scene.pager = pagerGo.AddComponent<AEScrollPager>();
		scene.pager.XorYAxis = true;
		scene.pager.pageSizeFitScreen = true;
		// Rounds the room count up to whole pages of three: seven rooms give (7 + 2) / 3 = 3
		// pages, the last holding one room.
		scene.pager.pageCount = (cityRooms.Length + 2) / 3;
		scene.camScroll = Child(city, "city_scroll", typeof(Camera)).AddComponent<AECameraScroll>();
		scene.camScroll.rect = new Rect(-20, 10, 40, 20);

		// A page is as wide as the pager camera's view, twice its orthographic size times its
		// aspect: at size 10 and aspect 1.6 that is 32 world units.
		float page = 2 * cam.orthographicSize * cam.aspect;
		GameObject rooms = Child(city, "rooms");
		for (int i = 0; i < cityRooms.Length; i++)
		{
			// Declared inside the loop body, so each room's lambda captures that room's own
			// action.
			CityMenuItem.Action a = cityRooms[i];
			var room = Btn<CityMenuItem>(rooms, a.ToString(), b =>
			{
				b.action = a;
				b.icon = Spr(b.gameObject, "icon");
				if (a == CityMenuItem.Action.GoShopUnits) Child(b.gameObject, "smoke", typeof(ParticleSystem)); // child 1: the cart smokes as it leaves
				b.lb_title = Lb(b.gameObject, "lb_title");
			});
			// Each room goes on page i / 3, shifted a third of a page left, not at all, or right
			// for i % 3. With a page of 30, room 3 sits at 20, room 4 at 30 and room 5 at 40.
			room.transform.localPosition = new Vector3(page * (i / 3) + (i % 3 - 1) * page / 3, 0, 0);
		}

		scene.bt_teleport = Btn<CityButton>(city, "bt_teleport", b => b.action = CityButton.Action.TeleportBack).gameObject;

		// The city_row button becomes the list's row sample with a txt label, and TapName renames
		// each row after its action, as city_<action>.
		var row = Btn<CityButton>(city, "city_row", b => Child<tk2dTextMesh>(b.gameObject, "txt"));
		row.gameObject.AddComponent<TapName>();
		AEScrollViewHandler list = Scroll(city, "city_list", row.gameObject, 12, 1);
		list.loadAtStart = true;
		list.gameObject.AddComponent<CityButtonTable>();
	}
}

/*
 * Exercises the game's UI pieces end to end. Each test builds GameObjects and components by hand,
 * drives them with Host frames or HostPlay scripted input, and checks positions, colors, callbacks
 * and logs. Tweens, the tween engine and the input flag outlive a single test, so the constructor
 * clears them before each one. The xUnit collection keeps these tests from running in parallel.
 * Most tests add components to an inactive object and set their fields before activating it, so
 * the components wake fully set up.
 */
using System.Collections.Generic;
using ALTEVEL;
using UnityEngine;
using Xunit;

// The UI building blocks on GameObjects run frame by frame by the Unity stand-in.
[Collection("Host")]
public class UiTests
{
	/// <summary>
	/// Destroys any leftover TweenEngine so tweens and delayed calls from an earlier test cannot
	/// keep running. It then resets Host and turns input back on, since some tests switch it off.
	/// </summary>
	public UiTests()
	{
		if (TweenEngine.Instance != null) Object.DestroyImmediate(TweenEngine.Instance.gameObject);
		Host.Reset();
		R.InputEnabled = true;
	}

	[Fact]
	public void TweenMovesAndFadesOverFramesThenFiresItsFinishOnce()
	{
		var go = new GameObject("sprite");
		tk2dSprite sprite = go.AddComponent<tk2dSprite>();
		int finished = 0;
		// Position runs from 0 to 3 on x over 0.5 seconds. After 7 frames the test expects x
		// between 1 and 2, partway and not yet finished.
		Tween.Create(go.transform, TweenParam.Position, 0.5f).Range(Vector3.zero, new Vector3(3, 0, 0)).SetOnFinish(t => finished++).Start();
		// RangeEnd sets only the end value, so the fade starts from the sprite's current color and
		// heads to clear.
		Tween.Create(go.transform, TweenParam.tk2dSpriteColor, 0.5f).RangeEnd(Color.clear).Start();

		Host.Run(7);
		Assert.InRange(go.transform.localPosition.x, 1f, 2f);
		Assert.InRange(sprite.color.a, 0.4f, 0.7f);
		Assert.Equal(0, finished);

		// After 20 more frames both tweens are past their 0.5 seconds. They land exactly on their
		// end values, and the finish callback has run once, not per frame.
		Host.Run(20);
		Assert.Equal(new Vector3(3, 0, 0), go.transform.localPosition);
		Assert.Equal(Color.clear, sprite.color);
		Assert.Equal(1, finished);
	}

	[Fact]
	public void ADelayedTweenStartsFromTheValueAtItsStartAPingPongOnceComesBackAndAStoppedOneNeverFinishes()
	{
		var go = new GameObject("t");
		Tween.Create(go.transform, TweenParam.Position, 0.2f).RangeEnd(Vector3.one).Start();
		// The second tween waits 0.3 seconds, so it starts only after the first has reached
		// Vector3.one. It moves from there back to zero.
		Tween.Create(go.transform, TweenParam.Position, 0.2f).RangeEnd(Vector3.zero).Delayed(0.3f).Start();
		Host.Run(9);
		Assert.Equal(Vector3.one, go.transform.localPosition);
		Host.Run(10);
		Assert.Equal(Vector3.zero, go.transform.localPosition);

		bool back = false;
		// PingPongOnce goes from 1 up to 2 and back to 1. After 6 frames it is near the peak, and
		// when it finishes the scale is exactly one again.
		Tween.Create(go.transform, TweenParam.Scale, 0.2f).Range(Vector3.one, Vector3.one * 2).WrapMode(TweenWrapMode.PingPongOnce).SetOnFinish(t => back = true).Start();
		Host.Run(6);
		Assert.True(go.transform.localScale.x > 1.5f);
		Host.Run(10);
		Assert.True(back);
		Assert.Equal(Vector3.one, go.transform.localScale);

		bool done = false;
		Tween glow = Tween.Create(go.transform, TweenParam.Position, 0.2f).RangeEnd(Vector3.up).SetOnFinish(t => done = true).SetID("glow").Start();
		Assert.Same(glow, Tween.GetAnimationByID("glow"));
		Host.Run(2);
		// A tween stopped midway never fires its finish callback, and its ID no longer resolves.
		glow.Stop();
		Host.Run(10);
		Assert.False(done);
		Assert.Null(Tween.GetAnimationByID("glow"));
	}

	[Fact]
	public void InvokeDelayedWaitsThenRepeatsWhileTheCallbackReturnsTrue()
	{
		var calls = new List<int>();
		// The callback first runs after 0.1 seconds and then every 0.2 seconds while it returns
		// true. It returns false on its third call, so exactly three calls are logged. The 5 to 7
		// frame gap checks the repeat interval in Host frames.
		TweenEngine.Instance.InvokeDelayed(() => { calls.Add(Time.frameCount); return calls.Count < 3; }, 0.1f, 0.2f);
		Host.Run(2);
		Assert.Empty(calls);
		Host.Run(30);
		Assert.Equal(3, calls.Count);
		Assert.InRange(calls[1] - calls[0], 5, 7);

		int removed = 0;
		boolDel forever = () => { removed++; return true; };
		// With no delay and a callback that always returns true, this would repeat without end.
		// RemoveDelayedMethod, given the same delegate variable, stops it, so the count stays
		// frozen afterwards.
		TweenEngine.Instance.InvokeDelayed(forever, 0);
		Host.Run(3);
		TweenEngine.Instance.RemoveDelayedMethod(forever);
		int after = removed;
		Host.Run(3);
		Assert.True(after > 0);
		Assert.Equal(after, removed);
	}

	[Fact]
	public void APopupByIdShowsAndHidesWithItsCallbacksAndATapOutsideHidesIt()
	{
		var go = new GameObject("popup");
		go.SetActive(false);
		tk2dUIItem voidItem = new GameObject("void").AddComponent<tk2dUIItem>();
		AEPopup pop = go.AddComponent<AEPopup>();
		pop.id = "quest_info_test";
		pop.voidItem = voidItem;
		go.SetActive(true);
		// On its first frame the popup hides itself, so it starts out inactive.
		Host.Frame();
		Assert.False(go.activeSelf);

		var log = new List<string>();
		AEPopup p = AEPopup.GetPopUpByID("quest_info_test");
		p.OnWillShow += () => log.Add("willShow");
		p.OnDidShow += () => log.Add("didShow");
		p.OnWillHide += () => log.Add("willHide");
		p.OnDidHide += () => log.Add("didHide");
		// Show activates the popup and fires OnWillShow at once. OnDidShow comes only after the
		// show animation has run over later frames.
		p.Show();
		Assert.True(go.activeSelf && p.Visible);
		Assert.Equal(new[] { "willShow" }, log);
		Host.Run(10);
		Assert.Equal(new[] { "willShow", "didShow" }, log);

		// With HideableByVoidClick off, a tap on the void item leaves the popup open.
		p.HideableByVoidClick = false;
		voidItem.SimulateClick();
		Host.Run(10);
		Assert.True(go.activeSelf);

		p.HideableByVoidClick = true;
		// Hiding mirrors showing. OnWillHide fires during the click, but the object stays active
		// until its hide animation ends. Afterwards the scale is back at one.
		voidItem.SimulateClick();
		Assert.Equal("willHide", log[2]);
		Assert.True(go.activeSelf);
		Host.Run(10);
		Assert.False(go.activeSelf);
		Assert.Equal(new[] { "willShow", "didShow", "willHide", "didHide" }, log);
		Assert.Equal(Vector3.one, go.transform.localScale);
	}

	[Fact]
	public void AButtonClickThroughItsUIItemReachesItsHandlerOnlyWhileInputIsEnabled()
	{
		var go = new GameObject("bt_ok");
		go.SetActive(false);
		go.AddComponent<BoxCollider2D>();
		go.AddComponent<tk2dUIItem>();
		ALTEVEL.Button bt = go.AddComponent<ALTEVEL.Button>();
		bt.fadeChildren = new GameObject[0];
		go.SetActive(true);
		int clicks = 0;
		bt.del_OnClick += () => clicks++;

		go.GetComponent<tk2dUIItem>().SimulateClick();
		Assert.Equal(1, clicks);

		// With R.InputEnabled false, the same simulated click no longer reaches del_OnClick.
		R.InputEnabled = false;
		go.GetComponent<tk2dUIItem>().SimulateClick();
		Assert.Equal(1, clicks);
	}

	[Fact]
	public void ATappedButtonGivesDoubleAndLongClicksAsItsFlagsSayAndNoneWhileInputIsOff()
	{
		var go = new GameObject("bt_unit");
		go.SetActive(false);
		go.AddComponent<BoxCollider2D>();
		ALTEVEL.Button bt = go.AddComponent<ALTEVEL.Button>();
		bt.fadeChildren = new GameObject[0];
		bt.allowDoubleClick = bt.allowLongClick = true;
		go.SetActive(true);
		var log = new List<string>();
		bt.del_OnClick += () => log.Add("click");
		bt.del_OnDoubleClick += () => log.Add("double");
		bt.del_OnLongClick += () => log.Add("long");

		// Two quick taps give one double click and no single clicks.
		HostPlay.Do("tap bt_unit", "tap bt_unit", "sec 0.5");
		Assert.Equal(new[] { "double" }, log);
		// A lone tap logs nothing yet while double clicks are allowed. The following waits let it
		// through as click before the hold adds long.
		HostPlay.Do("tap bt_unit");
		Assert.Single(log);
		HostPlay.Do("sec 0.3");
		HostPlay.Do("hold bt_unit 0.4", "sec 0.5");
		Assert.Equal(new[] { "double", "click", "long" }, log);

		bt.allowDoubleClick = bt.allowLongClick = false;
		// With clickOnDown, the click fires on Press itself, and Lift adds nothing more.
		bt.clickOnDown = true;
		go.GetComponent<tk2dUIItem>().Press(Vector2.zero);
		Assert.Equal("click", log[3]);
		go.GetComponent<tk2dUIItem>().Lift();
		Assert.Equal(4, log.Count);

		R.InputEnabled = false;
		bt.allowDoubleClick = bt.allowLongClick = true;
		// With input off, taps, double taps and holds add no entries, even with both flags back
		// on.
		HostPlay.Do("tap bt_unit", "tap bt_unit", "hold bt_unit 0.4", "sec 0.5");
		Assert.Equal(4, log.Count);
	}

	[Fact]
	public void AnItemDraggedOntoAnotherByTheHostHandsItsItemOver()
	{
		var cam = new GameObject("camera").AddComponent<Camera>();
		cam.tag = "MainCamera";
		cam.transform.position = new Vector3(0, 0, -10);
		Sprite sword = new Sprite(), shield = new Sprite();
		// The slots sit at x of -2 and 2 with 2 by 2 colliders, each holding a different sprite.
		// Each slot's targets list holds both slots.
		AnDragnDropItem a = Slot("slot_a", -2, sword), b = Slot("slot_b", 2, shield);
		a.targets = b.targets = new List<AEDragnDropItem> { a, b };
		a.gameObject.SetActive(true);
		b.gameObject.SetActive(true);
		int clicks = 0;
		a.GetComponent<tk2dUIItem>().OnClick += () => clicks++;

		// Dropping a onto b swaps their items and updates b's icon. It also hides the drag image
		// and both glows, and the drag is not counted as a click.
		Assert.Equal("", HostPlay.Do("drag slot_a slot_b"));
		Assert.Same(shield, a.item);
		Assert.Same(sword, b.item);
		Assert.Same(sword, b.icon.sprite);
		Assert.False(a.dragItem.gameObject.activeSelf || a.glow.activeSelf || b.glow.activeSelf);
		Assert.Equal(0, clicks);

		// A plain tap afterwards leaves the items where they are.
		HostPlay.Do("tap slot_a");
		Assert.Same(shield, a.item);
	}

	/// <summary>
	/// Builds an inactive slot so every field is set before the component wakes; callers activate
	/// it.
	/// </summary>
	static AnDragnDropItem Slot(string name, float x, Sprite item)
	{
		var go = new GameObject(name);
		go.SetActive(false);
		go.transform.position = new Vector3(x, 0, 0);
		go.AddComponent<BoxCollider2D>().size = new Vector2(2, 2);
		AnDragnDropItem dnd = go.AddComponent<AnDragnDropItem>();
		dnd.item = item;
		dnd.glow = new GameObject("glow");
		dnd.icon = new GameObject("icon").AddComponent<SpriteRenderer>();
		dnd.dragItem = new GameObject("drag").AddComponent<SpriteRenderer>().transform;
		return dnd;
	}

	/// <summary>
	/// Logs touch begin as b and touch end as e, so a log of be means one full tap.
	/// </summary>
	class Touchable : ITouchable2D
	{
		public string log = "";
		public override void onTouchPhaseBegan(Vector2 p) { log += "b"; }
		public override void onTouchPhaseEnded(Vector2 p) { log += "e"; }
	}

	[Fact]
	public void ATappedTouchableGetsTheTouchThroughInput2DFirstByPriorityAndNotWhileItsLayerIsOff()
	{
		var cam = new GameObject("camera").AddComponent<Camera>();
		cam.tag = "MainCamera";
		cam.transform.position = new Vector3(0, 0, -10);
		new GameObject("input").AddComponent<Input2D>();
		var skin = new GameObject("monster");
		skin.AddComponent<BoxCollider2D>();
		Touchable top = skin.AddComponent<Touchable>(), under = new GameObject("ground").AddComponent<Touchable>();
		under.gameObject.AddComponent<BoxCollider2D>();
		Host.Frame();
		// Both colliders overlap at the origin; giving top priority 2 makes it the one that
		// receives the tap.
		Input2D.Instance.setPriority(top, 2);

		HostPlay.Do("tap monster", "wait");
		Assert.Equal("be", top.log);
		Assert.Equal("", under.log);

		// Pushing a popup layer and turning off the Battle layer blocks the tap. After Pop, the
		// tap gets through again.
		InputLayers.Push("popup");
		InputLayers.setLayerActivity((int)TouchableLayers.Battle, false);
		HostPlay.Do("tap monster", "wait");
		Assert.Equal("be", top.log);
		InputLayers.Pop();
		HostPlay.Do("tap monster", "wait");
		Assert.Equal("bebe", top.log);
	}

	[Fact]
	public void AScrollViewFillsOnlyTheVisibleRowsAndRecyclesThemAsItScrolls()
	{
		var go = new GameObject("scroll");
		go.SetActive(false);
		tk2dUIScrollableArea area = go.AddComponent<tk2dUIScrollableArea>();
		area.VisibleAreaLength = 3;
		var sample = new GameObject("row");
		sample.transform.parent = go.transform;
		AEScrollViewHandler scroll = go.AddComponent<AEScrollViewHandler>();
		scroll.rowSample = sample;
		// ReloadData below fills rows 0 to 3, one more than the visible length of 3.
		go.SetActive(true);
		// The row sample is hidden when the view activates; it serves only as the template for
		// clones.
		Assert.False(sample.activeSelf);

		var set = new List<int>();
		scroll.del_ItemsCount = () => 10;
		scroll.del_SetItemAtRow = (obj, row) => { set.Add(row); obj.name = "row" + row; };
		scroll.ReloadData();
		Assert.Equal(new[] { 0, 1, 2, 3 }, set);
		Assert.Equal(10f, area.ContentLength);
		Transform[] clones = go.GetComponentsInChildren<Transform>();

		set.Clear();
		// Value is a fraction of the scrollable span 10 − 3 = 7, so 2/7 puts row 2 at the top. The
		// view refills rows 2 to 5 on the same clone objects, with none created or destroyed.
		area.Value = 2f / 7;
		Host.Frame();
		Assert.Equal(new[] { 2, 3, 4, 5 }, set);
		Assert.Equal(clones, go.GetComponentsInChildren<Transform>());
		Assert.Equal("row2", clones[1].name);

		set.Clear();
		// Item 7 is the last top position, since 10 − 3 = 7, so only rows 7 to 9 are filled and
		// three active rows remain under the root.
		scroll.SetScrollToItem(7);
		Assert.Equal(new[] { 7, 8, 9 }, set);
		Assert.Equal(7f, scroll.ContentPosition, 3);
		Assert.Equal(3, go.GetComponentsInChildren<Transform>().Length - 1);
	}

	[Fact]
	public void APoolWithoutAParentSpawnsItsDestroyedCoinAgainInsteadOfANewOne()
	{
		var coin = new GameObject("coin");
		SpawnPool pool = new GameObject("pool").AddComponent<SpawnPool>();
		pool.prefabManager = new GameObject("prefabs").AddComponent<PrefabManager>();
		pool.prefabManager.prefabs.Add(coin);
		GameObject first = pool.spawn("coin");
		// Destroying the spawned coin returns it to the pool, so the next spawn hands back the
		// same object and the pool holds one entry.
		pool.destroy(first);
		Assert.Same(first, pool.spawn("coin"));
		Assert.Single(pool.pool);
	}
}

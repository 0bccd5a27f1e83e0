using System.Collections.Generic;
using ALTEVEL;
using UnityEngine;
using Xunit;

// The UI building blocks (issue 6) on GameObjects run frame by frame by the Unity stand-in.
[Collection("Host")]
public class UiTests
{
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
		Tween.Create(go.transform, TweenParam.Position, 0.5f).Range(Vector3.zero, new Vector3(3, 0, 0)).SetOnFinish(t => finished++).Start();
		Tween.Create(go.transform, TweenParam.tk2dSpriteColor, 0.5f).RangeEnd(Color.clear).Start();

		Host.Run(7);
		Assert.InRange(go.transform.localPosition.x, 1f, 2f);
		Assert.InRange(sprite.color.a, 0.4f, 0.7f);
		Assert.Equal(0, finished);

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
		Tween.Create(go.transform, TweenParam.Position, 0.2f).RangeEnd(Vector3.zero).Delayed(0.3f).Start();
		Host.Run(9);
		Assert.Equal(Vector3.one, go.transform.localPosition);
		Host.Run(10);
		Assert.Equal(Vector3.zero, go.transform.localPosition);

		bool back = false;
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
		glow.Stop();
		Host.Run(10);
		Assert.False(done);
		Assert.Null(Tween.GetAnimationByID("glow"));
	}

	[Fact]
	public void InvokeDelayedWaitsThenRepeatsWhileTheCallbackReturnsTrue()
	{
		var calls = new List<int>();
		TweenEngine.Instance.InvokeDelayed(() => { calls.Add(Time.frameCount); return calls.Count < 3; }, 0.1f, 0.2f);
		Host.Run(2);
		Assert.Empty(calls);
		Host.Run(30);
		Assert.Equal(3, calls.Count);
		Assert.InRange(calls[1] - calls[0], 5, 7);

		int removed = 0;
		boolDel forever = () => { removed++; return true; };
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
		Host.Frame();
		Assert.False(go.activeSelf);

		var log = new List<string>();
		AEPopup p = AEPopup.GetPopUpByID("quest_info_test");
		p.OnWillShow += () => log.Add("willShow");
		p.OnDidShow += () => log.Add("didShow");
		p.OnWillHide += () => log.Add("willHide");
		p.OnDidHide += () => log.Add("didHide");
		p.Show();
		Assert.True(go.activeSelf && p.Visible);
		Assert.Equal(new[] { "willShow" }, log);
		Host.Run(10);
		Assert.Equal(new[] { "willShow", "didShow" }, log);

		p.HideableByVoidClick = false;
		voidItem.SimulateClick();
		Host.Run(10);
		Assert.True(go.activeSelf);

		p.HideableByVoidClick = true;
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

		R.InputEnabled = false;
		go.GetComponent<tk2dUIItem>().SimulateClick();
		Assert.Equal(1, clicks);
	}

	[Fact]
	public void AScrollViewFillsOnlyTheVisibleRowsAndRefillsThemWhenScrolled()
	{
		var go = new GameObject("scroll");
		go.SetActive(false);
		tk2dUIScrollableArea area = go.AddComponent<tk2dUIScrollableArea>();
		area.VisibleAreaLength = 3;
		var sample = new GameObject("row");
		sample.transform.parent = go.transform;
		AEScrollViewHandler scroll = go.AddComponent<AEScrollViewHandler>();
		scroll.rowSample = sample;
		go.SetActive(true);
		Assert.False(sample.activeSelf);

		var set = new List<int>();
		scroll.del_ItemsCount = () => 10;
		scroll.del_SetItemAtRow = (obj, row) => { set.Add(row); obj.name = "row" + row; };
		scroll.ReloadData();
		Assert.Equal(new[] { 0, 1, 2, 3 }, set);
		Assert.Equal(10f, area.ContentLength);

		set.Clear();
		scroll.SetScrollToItem(7);
		Assert.Equal(new[] { 7, 8, 9 }, set);
		Assert.Equal(7f, scroll.ContentPosition, 3);
		Assert.Equal(3, go.GetComponentsInChildren<Transform>().Length - 1);
	}
}

using System;
using System.IO;
using UnityEngine;
using Xunit;

// The test and debug behaviours started by name as the example starts them, played with the host's input.
[Collection("Host")]
public class TestSceneTests
{
	public TestSceneTests()
	{
		// Destroys any TweenEngine still present from an earlier test, before any scene starts.
		if (ALTEVEL.TweenEngine.Instance != null) UnityEngine.Object.DestroyImmediate(ALTEVEL.TweenEngine.Instance.gameObject);
	}

	[Fact]
	public void EachBehaviourRunsInItsTestSceneAndShowsItsEffect()
	{
		TextWriter console = Console.Out;
		var log = new StringWriter();
		// Captures the JSON scene's printed output; the finally restores the console even when an
		// assert fails.
		Console.SetOut(log);
		try
		{
			HostPlay.Start("TestJSONUseage");
			HostPlay.Do("wait 2");
			Assert.Contains("1 : val1 , 2 : val2", log.ToString());

			HostPlay.Start("TestTweenAndTimeScale");
			Transform moved = Host.FindObject("trans").transform;
			HostPlay.Do("sec 2.5");
			// A range rather than a point, so frame timing within the tween does not matter.
			Assert.InRange(moved.position.y, 1f, 4f);

			HostPlay.Start("TestAEButton");
			HostPlay.Do("wait 2", "tap TestAEButton");
			Assert.True(Host.FindObject("TestAEButton").GetComponent<TestAEButton>().Highlighted);

			// the button finds the EventTest singleton of its scene and plays its animation
			HostPlay.Start("EventTestButton");
			HostPlay.Do("wait 2", "tap EventTestButton");
			Assert.True(Host.FindObject("EventTest").GetComponent<Animation>().isPlaying);

			// dragging with the mouse from one slot onto the other swaps their sprites
			HostPlay.Start("UnitSlotsSwaper");
			SpriteRenderer first = Host.FindObject("slot0").GetComponentInChildren<SpriteRenderer>();
			Assert.Equal("sprite0", first.sprite.name);
			// Down, move and up are separate commands, so the drag spans frames as a real one
			// does.
			HostPlay.Do("wait 2", "mouse 532 360 down", "mouse 748 360", "mouse 748 360 up");
			Assert.Equal("sprite1", first.sprite.name);

			// an OnGUI button clicked by its label starts its tween
			HostPlay.Start("AnimTest");
			Assert.Contains("custom interpolation", HostPlay.Do("wait 2", "screen"));
			HostPlay.Do("gui custom interpolation", "sec 3.5");
			// Compared to 2 decimal places once the 3 second tween has had time to end.
			Assert.Equal(3f, Host.FindObject("transInterpolation").transform.localPosition.x, 2);

			// text typed to the object reaches the OnGUI text field it draws
			HostPlay.Start("TextMeshProGUIInput");
			HostPlay.Do("wait 2", "type TextMeshProGUIInput hello world");
			Assert.Equal("hello world", Host.FindObject("lb").GetComponent<TMPro.TextMeshPro>().text);
		}
		finally { Console.SetOut(console); }
	}

	// each starts where the game would hold it: a logged-in player's top menu, the Vault entered, a battle; an inspector bool ticked while playing
	[Fact]
	public void TestScenesHoldWhatTheirBehavioursRead()
	{
		HostPlay.Start("TestIAP");
		Assert.Contains("1200", HostPlay.Do("sec 2", "screen"));

		HostPlay.Start("ItemsDropViewer");
		HostPlay.Do("sec 3");
		Assert.Equal("Vault", Chamber.CurrentChamberID);
		Assert.NotNull(UnityEngine.Object.FindObjectOfType<ItemsDropViewer>().GetComponent<tk2dUIItem>());

		HostPlay.Start("BattleActionsDebugger");
		HostPlay.Do("sec 6", "tap Hero-Allies-Front", "tap Hero-Hostile-Front");
		// Skill and target names run together as the debugger prints them.
		Assert.Contains("txt_unit_knight txt_skill_slashtxt_unit_wolf ", HostPlay.Do("wait 10", "screen"));

		HostPlay.Start("TestShaking");
		Transform shaken = Host.FindObject("t").transform;
		HostPlay.Do("sec 1.2");
		// Any offset from zero shows the shake is running, since its size varies.
		Assert.NotEqual(Vector3.zero, shaken.localPosition);
	}

	// a press's down edge is seen by one frame: a quick click toggles the clouds once, and they come in
	[Fact]
	public void AQuickClickIsOneMouseButtonDown()
	{
		HostPlay.Start("BoomBeachClouds");
		HostPlay.Do("wait 2", "mouse 640 360 down", "mouse 640 360 up", "sec 2");
		// Down and up come in one step; a down edge seen by two frames would toggle the clouds
		// back.
		Assert.Equal(0f, Host.FindObject("left0").transform.position.x, 2);
	}
}

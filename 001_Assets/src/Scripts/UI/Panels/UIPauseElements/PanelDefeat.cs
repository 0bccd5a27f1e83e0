/*
 * Defeat popup that returns to the Map scene with no battle result, both from its OK handler and
 * whenever it closes.
 */
using UnityEngine;

public class PanelDefeat : PanelDialog
{
	public void OnOk()
	{
		SceneManager.sharedManager.changeSceneAsync("Map", null);
	}

	public override void OnClosed()
	{
		SceneManager.sharedManager.changeSceneAsync("Map", null);
		base.OnClosed();
	}
}

/*
 * Pause popup actions. Resume hides it; surrender hides it, sets TimeScaller.overrideEvents and
 * opens the leave popup on the main manager; restart hides it and loads the PVE scene.
 */
using UnityEngine;

public class PanelPauseMenu : PanelDialog
{
	public void OnOk()
	{
		hideDialog();
	}

	public void OnSurender()
	{
		hideDialog();
		TimeScaller.overrideEvents = true;
		PanelManager.main.showDialog("leave");
	}

	public void OnRestart()
	{
		hideDialog();
		SceneManager.sharedManager.changeScene(SceneIDs.PVE, null);
	}
}

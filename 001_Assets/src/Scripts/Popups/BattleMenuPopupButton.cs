/*
 * Handles the battle menu buttons by looking up popups by id. Resume hides the menu; the options
 * buttons swap the menu and the options popup in either direction. Leave hides the menu, removes
 * the saved started-quest key and loads the Map scene.
 */
using UnityEngine;

public class BattleMenuPopupButton : ALTEVEL.Button {

	
	public enum Action{
		ShowGameOptions,
		LeaveBattle,
		ResumeBattle,
		OptionsToMenu
	}
	public Action action;

	protected override void OnClick ()
	{
		base.OnClick ();
		switch (action) {
			case Action.LeaveBattle:
                AEPopup.GetPopUpByID("battle_menu").Hide();
                UserPrefs.RemoveKey(UserPrefsKey.key_started_quest_id);
                SceneManager.sharedManager.changeSceneAsync("Map");
				break;
			case Action.ResumeBattle:
                AEPopup.GetPopUpByID("battle_menu").Hide();
				break;
            case Action.ShowGameOptions:
                AEPopup.GetPopUpByID("battle_menu").Hide();
                AEPopup.GetPopUpByID("battle_menu_options").Show();
                break;
            case Action.OptionsToMenu:
                AEPopup.GetPopUpByID("battle_menu_options").Hide();
                AEPopup.GetPopUpByID("battle_menu").Show();
                break;
		}
    }
}

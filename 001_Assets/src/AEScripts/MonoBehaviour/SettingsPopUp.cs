/*
 * Drives the settings popup, a single live instance reachable through the static self field, which
 * SettingsPopUpButton clicks call into. Show refreshes the on/off labels from the saved settings
 * before opening the AEPopup. Each audio toggle flips a persisted flag, logs an analytics event,
 * saves, then refreshes the labels. Debug actions queue an UpdatePlayerProfile request on the
 * shared UnifiedRequest and send it; only the gem and gold actions update the top-menu counters,
 * and only in the send callback.
 */
using UnityEngine;

public class SettingsPopUp : MonoBehaviour {

	public TMPro.TextMeshPro lb_music;
	public TMPro.TextMeshPro lb_sfx;
	public TMPro.TextMeshPro lb_version;

	public GameObject panel_debug;

	/// <summary>
	/// Set in Awake and cleared in OnDestroy, so buttons reach whichever popup currently exists.
	/// </summary>
	public static SettingsPopUp self;

	/// <summary>
	/// Requires an AEPopup component on the same GameObject.
	/// </summary>
	private AEPopup pop;

	void Awake() {

		self = this;
		pop = this.GetComponent<AEPopup>();

		panel_debug.SetActive(false);

	}

	void Start() {

		// Relies on the buttons having registered themselves in their own Awake; the debug button
		// appears only in debug builds.
		SettingsPopUpButton.FindByAction(SettingsPopUpButton.Action.ShowDebugView).gameObject.SetActive(Debug.isDebugBuild);
		lb_version.text = "v." + PlayerInfo.sharedInstance.BuildVersion;
	}

	void OnDestroy() {
		SettingsPopUp.self = null;
	}

	/// <summary>
	/// Both labels show the localized text for "lb_on" or "lb_off", according to the current
	/// settings.
	/// </summary>
	private void upadate_ui() {

		lb_sfx.text = LocalLang.findTextWithStringId(PlayerInfo.sharedInstance.settings.sfxOn ? "lb_on" : "lb_off");
		lb_music.text = LocalLang.findTextWithStringId(PlayerInfo.sharedInstance.settings.musicOn ? "lb_on" : "lb_off");
	}

	public void Show() {
		this.upadate_ui();
		pop.Show();
	}

	/// <summary>
	/// Dispatches a button's action; values with no case here, such as ShowCredits, do nothing.
	/// </summary>
	public void ButtonClick(SettingsPopUpButton.Action action) {


		switch(action) {

		case SettingsPopUpButton.Action.Dismiss:
			pop.Hide();
			break;


		case SettingsPopUpButton.Action.ShowDebugView:
			panel_debug.SetActive(true);
			break;

		case SettingsPopUpButton.Action.HideDebugView:
			panel_debug.SetActive(false);
			break;

		case SettingsPopUpButton.Action.ToogleMusic:
			// The flag is flipped before the analytics event and the music calls, so they all see
			// the new value.
			PlayerInfo.sharedInstance.settings.musicOn = ! PlayerInfo.sharedInstance.settings.musicOn;
			GoogleAnaliticsComponent.Instance.LogEvent("settings", "audio", PlayerInfo.sharedInstance.settings.musicOn ? "audio_music_on" : "audio_music_off", 0);
			BackgroundMusic.EnableMusic(PlayerInfo.sharedInstance.settings.musicOn);
			// Playback restarts with the current chamber's track only when music is turned on.
			if(PlayerInfo.sharedInstance.settings.musicOn) {
				BackgroundMusic.Play(Chamber.CurrentChamberMusic, null);
			}

			// Saved before the labels refresh, so the persisted value matches what is displayed.
			PlayerInfo.sharedInstance.Save();
			upadate_ui();
			break;

		case SettingsPopUpButton.Action.ToogleSFX:
			PlayerInfo.sharedInstance.settings.sfxOn = ! PlayerInfo.sharedInstance.settings.sfxOn;
			ALTEVEL.Utils.print("PlayerInfo.sharedInstance.settings.sfxOn : " + PlayerInfo.sharedInstance.settings.sfxOn);
			GoogleAnaliticsComponent.Instance.LogEvent("settings", "audio", PlayerInfo.sharedInstance.settings.sfxOn ? "sfx_music_on" : "sfx_music_off", 0);
			PlayerInfo.sharedInstance.Save();
			upadate_ui();
			break;




		case SettingsPopUpButton.Action.DEBUG_addGems:

			// Doubles the current balance, or gives 10 when it is zero or less; for example, 25
			// gems adds 25, so the display shows 50.
			int gemsToAdd = AETopMenuGems.self.Gems <= 0 ? 10 : AETopMenuGems.self.Gems;
			ALTEVEL.UnifiedRequest.Instance.AppendRequest(ALTEVEL.RequestMode.UpdatePlayerProfile);
			ALTEVEL.UnifiedRequest.Instance.AppendInputField(ALTEVEL.InputParam.PlayerID, PlayerInfo.sharedInstance.playerId.ToString());
			ALTEVEL.UnifiedRequest.Instance.AppendInputField(ALTEVEL.InputParam.SpentGems, gemsToAdd); 
     	ALTEVEL.UnifiedRequest.Instance.Send((data) => {

				// The local counter changes only once the server request completes, using the
				// amount captured above.
				AETopMenuGems.self.UpdateGems(AETopMenuGems.self.Gems + gemsToAdd, true);

			});
			break;

		case SettingsPopUpButton.Action.DEBUG_addGold:
			
			// Same doubling rule as gems, with 1000 as the floor value; for example, 0 gold adds
			// 1000.
			int goldToAdd = AETopMenuGold.self.Gold <= 0 ? 1000 : AETopMenuGold.self.Gold;
			ALTEVEL.UnifiedRequest.Instance.AppendRequest(ALTEVEL.RequestMode.UpdatePlayerProfile);
			ALTEVEL.UnifiedRequest.Instance.AppendInputField(ALTEVEL.InputParam.PlayerID, PlayerInfo.sharedInstance.playerId.ToString());
			ALTEVEL.UnifiedRequest.Instance.AppendInputField(ALTEVEL.InputParam.SpentCoins, goldToAdd); 
     	ALTEVEL.UnifiedRequest.Instance.Send((data) => {

				AETopMenuGold.self.UpdateGold(AETopMenuGold.self.Gold + goldToAdd, true);

			});
			break;

		case SettingsPopUpButton.Action.DEBUG_fullStamina:

			// Local only: no server request is sent.
			StaminaManager.Instance.Stamina = StaminaManager.Instance.StaminaMax;
			break;

		case SettingsPopUpButton.Action.DEBUG_resetPlayer:

			// Clears the player data, then reloads scene index 0.
			PlayerInfo.sharedInstance.Reset();
			Application.LoadLevel(0);
			break;



		case SettingsPopUpButton.Action.DEBUG_addKBronze:
			// Adds 5 bronze keys on the server; with a null callback, nothing local is refreshed.
			ALTEVEL.UnifiedRequest.Instance.AppendRequest(ALTEVEL.RequestMode.UpdatePlayerProfile);
			ALTEVEL.UnifiedRequest.Instance.AppendInputField(ALTEVEL.InputParam.PlayerID, PlayerInfo.sharedInstance.playerId.ToString());
			ALTEVEL.UnifiedRequest.Instance.AppendInputField(ALTEVEL.InputParam.AddKeyBronze, 5); 
     	ALTEVEL.UnifiedRequest.Instance.Send(null);
			break;

		case SettingsPopUpButton.Action.DEBUG_addKSilver:
			ALTEVEL.UnifiedRequest.Instance.AppendRequest(ALTEVEL.RequestMode.UpdatePlayerProfile);
			ALTEVEL.UnifiedRequest.Instance.AppendInputField(ALTEVEL.InputParam.PlayerID, PlayerInfo.sharedInstance.playerId.ToString());
			ALTEVEL.UnifiedRequest.Instance.AppendInputField(ALTEVEL.InputParam.AddKeySilver, 5); 
     	ALTEVEL.UnifiedRequest.Instance.Send(null);
			break;

		case SettingsPopUpButton.Action.DEBUG_addKGold:
			ALTEVEL.UnifiedRequest.Instance.AppendRequest(ALTEVEL.RequestMode.UpdatePlayerProfile);
			ALTEVEL.UnifiedRequest.Instance.AppendInputField(ALTEVEL.InputParam.PlayerID, PlayerInfo.sharedInstance.playerId.ToString());
			ALTEVEL.UnifiedRequest.Instance.AppendInputField(ALTEVEL.InputParam.AddKeyGold, 5); 
     	ALTEVEL.UnifiedRequest.Instance.Send(null);
			break;

		case SettingsPopUpButton.Action.DEBUG_addKDiamond:
			ALTEVEL.UnifiedRequest.Instance.AppendRequest(ALTEVEL.RequestMode.UpdatePlayerProfile);
			ALTEVEL.UnifiedRequest.Instance.AppendInputField(ALTEVEL.InputParam.PlayerID, PlayerInfo.sharedInstance.playerId.ToString());
			ALTEVEL.UnifiedRequest.Instance.AppendInputField(ALTEVEL.InputParam.AddKeyDiamond, 5); 
     	ALTEVEL.UnifiedRequest.Instance.Send(null);
			break;
		}
	}
}

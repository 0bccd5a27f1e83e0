/*
 * Profile popup showing the player's name, rank, level and experience, reached through the static
 * self. Show refills every label from current data and then shows the popup. While the profile is
 * visible, the handlers set up in Start make hiding the save-name popup call Show again, so the
 * profile refreshes after a name change.
 */
using UnityEngine;
using ALTEVEL;

public class PlayerProfilePopup : MonoBehaviour
{
	public TMPro.TextMeshPro lb_plr_name;
	public TMPro.TextMeshPro lb_rank;
	public TMPro.TextMeshPro lb_lvl;
	public TMPro.TextMeshPro lb_exp;

	public AEProgressBar xpBar;
    public tk2dSprite icon;

	public static PlayerProfilePopup self;

	AEPopup pop;

	void Awake ()
	{
		self = this;
		pop = GetComponent<AEPopup> ();
	}

	void Start ()
	{
        pop.OnWillShow += () => {
            AEPopupSavePlayerName.self.pop.OnDidHide += self.Show;
        };
        pop.OnDidHide += () => {
            AEPopupSavePlayerName.self.pop.OnDidHide -= self.Show;
            };
	}

	void OnDestroy ()
	{
		self = null;
	}

    /// <summary>
    /// One-shot handler: it unsubscribes itself after copying the saved name, so each ChangeNamePop
    /// click covers only the next save.
    /// </summary>
    private void nameUpdated() {
        lb_plr_name.text = PlayerInfo.sharedInstance.userName.ToString();
        AEPopupSavePlayerName.self.OnNameSaved -= nameUpdated;
    }

	public void Show ()
	{
        var rank = Ranking.CurrentRank;
		lb_rank.text = Utils.ReplaceStrings ("{0} {1} - {2}", LocalLang.findTextWithStringId ("rank"), rank.rank, LocalLang.findTextWithStringId (rank.title));
		lb_plr_name.text = PlayerInfo.sharedInstance.userName;
        lb_lvl.text = LocalLang.findTextWithStringId("pprofile_lb_lvl") + " " + AETopMenu.self.Info.level.ToString();
		// Experience is shown against the current level's span. For example, 50 current with
		// exp_min 100 and exp_max 300 reads "50 / 200" and fills the bar to 0.25.
		lb_exp.text = AETopMenu.self.Info.experienceCurrent + " / " + (AETopMenu.self.Info.GetCurrentLevelData ().exp_max - AETopMenu.self.Info.GetCurrentLevelData ().exp_min);
		xpBar.Progress = (float)AETopMenu.self.Info.experienceCurrent / (float)(AETopMenu.self.Info.GetCurrentLevelData ().exp_max - AETopMenu.self.Info.GetCurrentLevelData ().exp_min);
        icon.SetSprite(rank.icon);
		pop.Show ();
	}

	public void ButtonClick (PlayerProfilePopupButton.Action action)
	{
		switch (action) {
		case PlayerProfilePopupButton.Action.Dismiss:
			pop.Hide ();
			break;

		case PlayerProfilePopupButton.Action.ChangeNamePop:
			AEPopupSavePlayerName.self.input_name.text = PlayerInfo.sharedInstance.userName;
			AEPopupSavePlayerName.self.Show ();
			AEPopupSavePlayerName.self.OnNameSaved += nameUpdated;
			break;
		}
	}
}

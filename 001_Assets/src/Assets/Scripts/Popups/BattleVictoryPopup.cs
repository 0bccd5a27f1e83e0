/*
 * Uses the same singleton pattern for the victory popup: Awake publishes self and caches the
 * AEPopup, OnDestroy clears self, and Leave hides the popup before loading Adventures.
 */
using UnityEngine;

public class BattleVictoryPopup : MonoBehaviour
{
	public static BattleVictoryPopup self;

    AEPopup pop;

    void Awake()
    {
        self = this;
        pop = GetComponent<AEPopup>();
    }

    void OnDestroy()
    {
        self = null;
    }

	public void ButtonClick(BattleVictoryPopupButton.Action action){
		switch (action) {
            case BattleVictoryPopupButton.Action.Leave:
                pop.Hide();
                SceneManager.sharedManager.changeSceneAsync("Adventures");
                break;
		}
    }

    public void Show()
    {
        pop.Show();
    }

	
}

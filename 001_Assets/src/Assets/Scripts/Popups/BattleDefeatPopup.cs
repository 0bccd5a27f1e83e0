/*
 * Wraps the AEPopup on the same object as a scene-wide singleton. Defeat buttons reach it through
 * the static self, and Leave hides the popup and then loads the Adventures scene asynchronously.
 */
using UnityEngine;

public class BattleDefeatPopup : MonoBehaviour
{
    public static BattleDefeatPopup self;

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

    public void ButtonClick(BattleDefeatPopupButton.Action action)
    {
        switch (action)
        {
            case BattleDefeatPopupButton.Action.Leave:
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

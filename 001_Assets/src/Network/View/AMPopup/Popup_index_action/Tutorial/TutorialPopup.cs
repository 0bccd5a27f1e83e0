/*
 * Drives the tutorial's description popup. Show fills lb_desc with the localized text for the
 * current TutorialStep, sets whether the skip button is active and then shows the AEPopup. If the
 * popup is already visible, Show hides it first, and the OnDidHide handler shows it again with the
 * new step's content. The most recently awakened instance is reachable through the static self
 * until it is destroyed.
 */
using UnityEngine;

public class TutorialPopup : MonoBehaviour
{
    public static TutorialPopup self = null;

    public AEPopup pop { get; private set; }

    public TMPro.TextMeshPro lb_desc;

    void Awake()
    {
        self = this;

        pop = GetComponent<AEPopup>();
        pop.OnDidHide += on_did_hide;
    }

    void OnDestroy()
    {
        self = null;
    }

    void on_did_hide()
    {
        if (reShow)
        {
            reShow = false;
            Show();
        }
    }

    /// <summary>
    /// Set when Show has to hide a visible popup first, and cleared by on_did_hide before the popup
    /// is shown again.
    /// </summary>
    bool reShow = false;

    public void Show()
    {
        if (pop.Visible)
        {
            reShow = true;
            pop.Hide();
        }
        else
        {
            // The skip button is deactivated for every step except State_03_003, and a step with
            // no case keeps the previous description text.
            TutorialPopupButton.FindByAction(TutorialPopupButton.Action.PopupSkip).Active = false;

            switch (TutorialManager.Instance.CurrentStep)
            {
                case TutorialStep.State_03_001:
                    lb_desc.text = LocalLang.findTextWithStringId("txt_tut_state_3_001_lb_desc");
                    break;

                case TutorialStep.State_03_003:
                    TutorialPopupButton.FindByAction(TutorialPopupButton.Action.PopupSkip).Active = true;
                    break;

                case TutorialStep.State_03_004:
                    lb_desc.text = LocalLang.findTextWithStringId("txt_tut_state_3_004_lb_desc");
                    break;

                case TutorialStep.State_05_001:
                    lb_desc.text = LocalLang.findTextWithStringId("txt_tut_state_5_001_lb_desc");
                    break;

                case TutorialStep.State_05_007:
                    lb_desc.text = LocalLang.findTextWithStringId("txt_tut_state_5_007_lb_desc");
                    break;

                case TutorialStep.State_07_001:
                    lb_desc.text = LocalLang.findTextWithStringId("txt_tut_state_7_001_lb_desc");
                    break;

                case TutorialStep.State_07_007:
                    // The State_07_007 text comes from the 7_008 string id, with the player's name
                    // substituted in.
                    lb_desc.text = ALTEVEL.Utils.ReplaceStrings(LocalLang.findTextWithStringId("txt_tut_state_7_008_lb_desc"), PlayerInfo.sharedInstance.userName );
                    break;
                case TutorialStep.State_07_026:
                    lb_desc.text = LocalLang.findTextWithStringId("txt_tut_state_7_026_lb_desc");
                    break;
                case TutorialStep.State_07_031:
                    lb_desc.text = LocalLang.findTextWithStringId("txt_tut_state_7_031_lb_desc");
                    break;
				case TutorialStep.State_07_034:
					lb_desc.text = LocalLang.findTextWithStringId("txt_tut_state_7_034_lb_desc");
					break;
            }

            pop.Show();
        }
    }

    public void Hide()
    {
        if (pop.Visible)
        {
            pop.Hide();
        }
        else
        {
            // When the popup is already hidden, OnDidHide is still raised, so a pending reShow and
            // any other listeners run as if a hide had completed.
            if (pop.OnDidHide != null)
                pop.OnDidHide.Invoke();
        }
    }
}

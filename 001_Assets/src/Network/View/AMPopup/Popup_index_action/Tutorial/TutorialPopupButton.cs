/*
 * Buttons on the tutorial popup that advance the tutorial when clicked. Each instance joins a
 * static list in Awake and leaves it in OnDestroy, so FindByAction returns the first registered
 * button with a given action, or null. A Next button moves to the following step in enum value
 * order, and a Skip button jumps ahead using a per-step table. In both cases the resulting step is
 * passed to TutorialBehaviour.self to perform.
 */
using UnityEngine;
using System.Collections.Generic;

public class TutorialPopupButton : ALTEVEL.Button
{
    public enum Action
    {
        PopupNext,
        PopupSkip
    }

    public Action action = Action.PopupNext;

    /// <summary>
    /// Shared by all instances and kept in Awake order, so FindByAction returns the earliest live
    /// button with a matching action.
    /// </summary>
    static List<TutorialPopupButton> bts = new List<TutorialPopupButton>();

    public static TutorialPopupButton FindByAction(Action action)
    {
        foreach (TutorialPopupButton bt in bts)
        {
            if (bt.action == action)
            {
                return bt;
            }
        }

        return null;
    }

    protected override void Awake()
    {
        base.Awake();
        bts.Add(this);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        bts.Remove(this);
    }

    protected override void OnClick()
    {
        base.OnClick();

        switch (action)
        {
            case Action.PopupSkip:
                // The skip target depends on the current step: for example, State_03_003 and
                // State_03_004 both jump to State_03_007, and State_07_034 ends the tutorial at
                // State_Finished. A step that is not listed does nothing.
                switch (TutorialManager.Instance.CurrentStep)
                {
                    case TutorialStep.State_03_001:
                        TutorialBehaviour.self.PerformTutorialStep(TutorialManager.Instance.SkipToStep(TutorialStep.State_03_002));
                        break;

                    case TutorialStep.State_03_002:
                        TutorialBehaviour.self.PerformTutorialStep(TutorialManager.Instance.SkipToStep(TutorialStep.State_03_003));
                        break;

                    case TutorialStep.State_03_003:
						TutorialBehaviour.self.PerformTutorialStep(TutorialManager.Instance.SkipToStep(TutorialStep.State_03_007));
                        break;

                    case TutorialStep.State_03_004:
						TutorialBehaviour.self.PerformTutorialStep(TutorialManager.Instance.SkipToStep(TutorialStep.State_03_007));
                        break;

                    case TutorialStep.State_05_001:
						TutorialBehaviour.self.PerformTutorialStep(TutorialManager.Instance.SkipToStep(TutorialStep.State_05_002));
						break;

					case TutorialStep.State_05_007:
						TutorialBehaviour.self.PerformTutorialStep(TutorialManager.Instance.SkipToStep(TutorialStep.State_06_001));
						break;

                    case TutorialStep.State_07_001:
                        TutorialBehaviour.self.PerformTutorialStep(TutorialManager.Instance.SkipToStep(TutorialStep.State_07_0031));
                        break;

                    case TutorialStep.State_07_007:
                        TutorialBehaviour.self.PerformTutorialStep(TutorialManager.Instance.SkipToStep(TutorialStep.State_07_008));
                        break;

                    case TutorialStep.State_07_008:
                        TutorialBehaviour.self.PerformTutorialStep(TutorialManager.Instance.SkipToStep(TutorialStep.State_07_009));
                        break;
                    case TutorialStep.State_07_026:
                        TutorialBehaviour.self.PerformTutorialStep(TutorialManager.Instance.SkipToStep(TutorialStep.State_07_028));
                        break;
                    case TutorialStep.State_07_031:
                        TutorialBehaviour.self.PerformTutorialStep(TutorialManager.Instance.SkipToStep(TutorialStep.State_07_033));
                        break;
					case TutorialStep.State_07_034:
						TutorialBehaviour.self.PerformTutorialStep(TutorialManager.Instance.SkipToStep(TutorialStep.State_Finished));
						break;
                }

                break;

            case Action.PopupNext:
                TutorialBehaviour.self.PerformTutorialStep(TutorialManager.Instance.MoveNextStep());
                break;
        }
    }
}

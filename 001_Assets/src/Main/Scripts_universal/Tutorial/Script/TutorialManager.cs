/*
 * Keeps the player's tutorial progress as a single TutorialStep saved in UserPrefs, reached
 * through a lazily created singleton. On first access the constructor loads the saved step and
 * rewinds some mid-stage steps to an earlier step through SkipToStep, which saves the new step and
 * logs it to analytics. MoveNextStep moves to the next enum member and SkipToStep jumps to any
 * step. Both methods save the result, report it to analytics and return it to the caller.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class TutorialManager
{
    static TutorialManager instance;

    TutorialStep _CurrentStep;

    TutorialManager()
    {
        // The stored int is cast straight to the enum, so saved values must match the enum's
        // numeric values.
        CurrentStep = (TutorialStep)UserPrefs.GetIntByKey(UserPrefsKey.key_tutorial_step);
        ALTEVEL.Utils.printFormat("TutorialManager Constructor. currentStep : {0}", CurrentStep);
        
        // A saved step in one of these groups resumes from an earlier step: for example, a saved
        // State_03_010 restarts at State_03_009. Steps that are not listed resume exactly where
        // they were saved.
        if(CurrentStep == TutorialStep.State_03_008)
        {
			SkipToStep(TutorialStep.State_03_007);
            return;
        }
        else if(CurrentStep == TutorialStep.State_03_010 || CurrentStep == TutorialStep.State_03_011 || CurrentStep == TutorialStep.State_03_013 || CurrentStep == TutorialStep.State_03_014 || CurrentStep == TutorialStep.State_03_015)
        {
			SkipToStep(TutorialStep.State_03_009);
            return;
        }
        else if(CurrentStep == TutorialStep.State_05_002 || CurrentStep == TutorialStep.State_05_004 || CurrentStep == TutorialStep.State_05_005 || CurrentStep == TutorialStep.State_05_007
			|| CurrentStep == TutorialStep.State_06_001 || CurrentStep == TutorialStep.State_06_002)
        {
			SkipToStep(TutorialStep.State_05_001);
            return;
        }
        else if(CurrentStep == TutorialStep.State_07_0081)
        {
			SkipToStep(TutorialStep.State_07_008);
            return;
        }
		else if(CurrentStep == TutorialStep.State_07_010 || CurrentStep == TutorialStep.State_07_011)
		{
			SkipToStep(TutorialStep.State_07_009);
			return;
		}
		else if(CurrentStep == TutorialStep.State_07_013 || CurrentStep == TutorialStep.State_07_014 || CurrentStep == TutorialStep.State_07_015)
		{
			SkipToStep(TutorialStep.State_07_012);
			return;
		}
		else if(CurrentStep == TutorialStep.State_07_016 || CurrentStep == TutorialStep.State_07_018)
		{
			SkipToStep(TutorialStep.State_07_017);
			return;
		}
		else if(CurrentStep == TutorialStep.State_07_0181 || CurrentStep == TutorialStep.State_07_019)
		{
			SkipToStep(TutorialStep.State_07_020);
			return;
		}
		else if(CurrentStep == TutorialStep.State_07_0201)
		{
			SkipToStep(TutorialStep.State_07_020);
			return;
		}
		else if(CurrentStep == TutorialStep.State_07_0231 || CurrentStep == TutorialStep.State_07_024 || CurrentStep == TutorialStep.State_07_025)
		{
			SkipToStep(TutorialStep.State_07_023);
			return;
		}
		else if(CurrentStep == TutorialStep.State_07_028)
		{
			SkipToStep(TutorialStep.State_07_026);
			return;
		}
		else if(CurrentStep == TutorialStep.State_07_0291 || CurrentStep == TutorialStep.State_07_030)
		{
			SkipToStep(TutorialStep.State_07_029);
			return;
		}
    }

    /// <summary>
    /// The first access to Instance loads the saved step and saves any rewind.
    /// </summary>
    public static TutorialManager Instance 
    {
        get
        {
            if (instance == null)
            {
                instance = new TutorialManager();
            }

            return instance;
        }
    }

    public TutorialStep CurrentStep
    {
        get
        {
            return _CurrentStep;
        }
        private set
        {
            // Every change is logged to GameConsole, and only this class can set the step.
            _CurrentStep = value;
            GameConsole.Log(_CurrentStep.ToString());
        }
    }

    public bool TutorialComplete
    {
        get
        {
            return CurrentStep == TutorialStep.State_Finished;
        }
    }

    private TutorialStep findNextStep(TutorialStep oldstep)
    {
        // Enum.GetNames returns names ordered by underlying value, so the order of the enum's
        // values decides the tutorial sequence.
        List<string> enumaratefull = new List<string>(Enum.GetNames(typeof(TutorialStep)));
        int index = enumaratefull.IndexOf(oldstep.ToString());
        
        // A value with no name gives -1 here and restarts at the first name. The last name maps to
        // itself, so once the sequence reaches its end it stays there.
        if (index == -1)
        {
            index = 0;
        }
        else if (index >= enumaratefull.Count - 1)
        {
            index = enumaratefull.Count - 1;
        }
        else
        {
            index++;
        }
        
        string enumString = enumaratefull[index];

        TutorialStep newStep = TutorialStep.State_First;
        try
        {
            newStep = (TutorialStep)Enum.Parse(typeof(TutorialStep), enumString);
        }
        catch (Exception)
        {
            // If parsing fails, State_First is returned after the error is logged.
            GameConsole.LogError("Error parsing next tutorial step!");
        }

        return newStep;
    }

    public TutorialStep MoveNextStep()
    {
        // Once the tutorial is finished the step is neither advanced nor saved, but the analytics
        // event is still sent.
        if (!TutorialComplete)
        {
            CurrentStep = findNextStep(CurrentStep);
            ALTEVEL.Utils.print("TutorialManager.MoveNextStep : " + CurrentStep);
            UserPrefs.SetIntWithKey(UserPrefsKey.key_tutorial_step, (int)CurrentStep);
        }

        GoogleAnaliticsComponent.Instance.LogEvent("tutorial", CurrentStep.ToString(), string.Empty, 0);

        return CurrentStep;
    }

    public TutorialStep SkipToStep(TutorialStep skipTo)
    {
        CurrentStep = skipTo;
        UserPrefs.SetIntWithKey(UserPrefsKey.key_tutorial_step, (int)CurrentStep);

        GoogleAnaliticsComponent.Instance.LogEvent("tutorial", CurrentStep.ToString(), string.Empty, 0);

        return CurrentStep;
    }
}

using UnityEngine.UI;

// Tutorial pop-up: a message for one tutorial step, answered Ok (proceed) or Cancel (skip)
public class UIPanelTutorialMessage : PanelDialog
{
    public Text textMessage;
    public TutorialStep tutorialStep;

    /// <summary>
    /// The message lives only in textMessage, so setting it changes the shown text at once.
    /// </summary>
    public string Message
    {
        get { return textMessage.text; }
        set { textMessage.text = value; }
    }
}

using UnityEngine.UI;

/// <summary>The battle tutorial's message dialog: it shows a text and remembers which tutorial step it belongs to.</summary>
public class UIPanelTutorialMessage : PanelDialog
{
	public Text textMessage;
	public TutorialStep tutorialStep;

	public string Message
	{
		get { return textMessage.text; }
		set { textMessage.text = value; }
	}
}

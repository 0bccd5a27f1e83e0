/*
 * Shows an on-screen text field along the bottom 5% of the screen and mirrors its contents into
 * the label.
 */
using UnityEngine;
using TMPro;

public class TextMeshProGUIInput : MonoBehaviour 
{

	public TextMeshPro lb;

	private string text;
	
	void Start () 
	{
		text = lb.text;
	}
	
	void OnGUI()
	{
		text = GUI.TextField(new Rect(0, Screen.height * 0.95f, Screen.width, Screen.height * 0.05f), text);

		// Assigns only on change, so the label is not rewritten every GUI event.
		if(text != lb.text)
		{
			lb.text = text;
		}
	}
}

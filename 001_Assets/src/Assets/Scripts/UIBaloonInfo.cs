using UnityEngine;
using UnityEngine.UI;

/// <summary>A tutorial speech balloon: its text.</summary>
public class UIBaloonInfo : MonoBehaviour
{
	public Text label;

	public string Text
	{
		get { return label.text; }
		set { label.text = value; }
	}
}

/*
 * Replaces its Text's content once, in Awake, with the localized text for stringId; later changes
 * to stringId have no effect.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class TextWithStringID : MonoBehaviour
{
	public string stringId = string.Empty;

	// Use this for initialization
	void Awake()
	{
		Text text = GetComponent<Text>();
		text.text = LocalLang.findTextWithStringId(stringId);
	}
}

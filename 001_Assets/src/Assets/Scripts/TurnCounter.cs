/*
 * Shows a turn number on a TextMeshPro, blanking the text for zero or negative values.
 */
using UnityEngine;
using TMPro;

[RequireComponent(typeof(TextMeshPro))]
public class TurnCounter : MonoBehaviour {
	public TextMeshPro textMesh;
	// Use this for initialization
	void Start () {
		// Falls back to the component on this object if none was assigned.
		if(textMesh == null) {
			textMesh = GetComponent<TextMeshPro> ();
		}
	}

	public void hide() {
		gameObject.SetActive(false);
	}

	public void show() {
		gameObject.SetActive(true);
	}

	public void updateValue(int newValue) {
		if(textMesh != null) {
			textMesh.text = newValue <= 0 ? string.Empty : newValue.ToString();
		} else {
			Debug.LogError("textmesh is null!");
		}
	}
}

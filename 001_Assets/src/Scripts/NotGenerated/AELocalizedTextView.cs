/*
 * Fills the TextMeshPro on this object with the string looked up for stringID when the object
 * wakes. It also keeps every live instance in a static list so that a view can be found by its ID.
 */
using UnityEngine;
using System.Collections.Generic;
using ALTEVEL;
using TMPro;

[RequireComponent(typeof(TextMeshPro))]
public class AELocalizedTextView : MonoBehaviour {
	
	[HideInInspector, SerializeField]
	public string stringID;
	
	TextMeshPro _textMesh;

	public string StringID {
		set {
			stringID = value;
			Text = LocalLang.findTextWithStringId(value);
		}
	}

	public string Text{
		get{ return textMesh.text; }
		set{ textMesh.text = value; }
	}
	
	TextMeshPro textMesh{
		get{
			if(_textMesh == null){
				_textMesh = GetComponent<TextMeshPro>();
				if(_textMesh == null){
					_textMesh = gameObject.AddComponent<TextMeshPro>();
				}
			}
			// This check only prints a message; the tk2dTextMesh component stays on the object.
			if(GetComponent<tk2dTextMesh>() != null){
				Utils.print("ERROR : REMOVE tk2dTextMesh from gameObject : " + name);
			}
			return _textMesh;
		}
	}
	
	static List<AELocalizedTextView> items = new List<AELocalizedTextView>();
	
	void Awake(){
		items.Add(this);
		textMesh.text = LocalLang.findTextWithStringId(stringID, "<" + stringID + ">");
	}

	void Start(){ }
	
	void OnDestroy(){
		items.Remove(this);
	}
	
	/// <summary>
	/// Returns the first registered view whose ID matches exactly, or null. Views leave the list in
	/// OnDestroy.
	/// </summary>
	public static AELocalizedTextView GetByStringID(string id){
		foreach(var i in items){
			if(i.stringID.Equals(id)){
				return i;
			}
		}
		return null;
	}
}

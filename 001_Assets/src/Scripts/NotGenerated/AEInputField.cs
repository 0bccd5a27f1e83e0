using UnityEngine;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using TMPro;

[RequireComponent(typeof(tk2dUIItem), typeof(TextMeshPro))]
public class AEInputField : MonoBehaviour {
	
	static Regex reg = new Regex(@"[\w\s]+");
	public string place_holder = "Enter Text...";
	public int maxLength = 16;
	TextMeshPro label;
	static List<AEInputField> fields = new List<AEInputField>();
	TouchScreenKeyboard touch;
	public ALTEVEL.voidString del_OnTextChange;

	public string text{
		get{
			return label.text;
		}
		set{
			value = value.Trim();
			if (value.Length > maxLength) {
				value = value.Substring(0, maxLength);
			}
			label.text = value;
			if(del_OnTextChange != null){ del_OnTextChange(value); }
			str = new StringBuilder(value);
		}
	}

	
	bool focused;
	bool Focused{
		get{ return focused; }
		set{
			focused = value;
			if (Application.isMobilePlatform) {
				if (!focused) {
					if(touch != null){ touch.active = false; }
				}
			}
		}
	}
	
	static void AllLoseFocuse(){
		foreach(var i in fields){ i.Focused = false; }
	}
	
	void Awake(){
		fields.Add(this);
		label = GetComponent<TextMeshPro>();
		label.text = place_holder;
		str = new StringBuilder();
		GetComponent<tk2dUIItem>().OnClick += OnClick;
		Focused = false;
	}
	
	void OnDestroy(){
		fields.Remove(this);
	}
	
	StringBuilder str;
	
	void Update(){
		if (Application.isMobilePlatform) {
			if (touch != null) {
				if (touch.active && !touch.text.Equals(text)) {
					text = reg.Match(touch.text).Value;
					touch.text = text;
				}
				if (touch.done) {
					touch = null;
					text = reg.Match(text).Value;
				}
			}
		} else {
			if(Focused){
				if(Input.GetKey(KeyCode.Backspace)){
					if (Time.frameCount%5 == 0 && str.Length > 0) {
						str.Remove(str.Length - 1, 1);
						text = str.ToString();
					}
				}else{
					if(Input.anyKeyDown){
						string chars = reg.Match(Input.inputString).Value;
						var freeLength = maxLength - str.Length;
						if (freeLength > 0) {
							if (chars.Length > freeLength) {
								chars = chars.Substring(0, freeLength);
							}
							str.Append(chars);
							text = str.ToString();
						}
					}
				}
			}
		}		
	}
	
	void OnClick(){
		if (Application.isMobilePlatform) {
			touch = TouchScreenKeyboard.Open(text);
			Focused = true;
		} else {
			AllLoseFocuse();
			Focused = true;
		}
	}
	
	public void LoseFocus(){
		if (Focused) {
			Focused = false;
		}
	}
}

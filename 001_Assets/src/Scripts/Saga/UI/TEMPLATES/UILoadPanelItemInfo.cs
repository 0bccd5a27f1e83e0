/*
 * Shows one localized hint on the loading panel, picked at random from the keys in hints.
 */
using UnityEngine;
using UnityEngine.UI;

public class UILoadPanelItemInfo : MonoBehaviour
{
	public Animator animator;
	public Text textDescription;
	public Image imageIcon;
	public string[] hints;
	public Sprite defaultSprite;
	
	/// <summary>
	/// Does nothing while the animator's object is inactive; otherwise it picks an index below
	/// hints.Length, such as 0 to 2 for three hints.
	/// </summary>
	public void change()
	{
		if(IsReady())
		{
			int idx = UnityEngine.Random.Range(0, hints.Length);
			init(null, string.Empty, hints[idx]);
		}
	}
	
	public void init(Sprite sprite, string title, string description)
	{
		// The description is a string id; a null lookup hides the text object instead of leaving
		// the old text showing.
		string desc = LocalLang.findTextWithStringId(description);
		if(desc == null)
		{
			this.textDescription.gameObject.SetActive(false);
		}
		else
		{
			this.textDescription.text = desc;
			this.textDescription.gameObject.SetActive(true);
		}
	}
	
	private void hide0()
	{
		if(IsReady())
		{
			animator.SetTrigger("hide");
		}
	}
	
	private void show0()
	{
	}
	
	public void hide()
	{
		hide0();
	}
	
	public void show()
	{
		show0();
	}
	
	public bool IsReady()
	{
		if(!animator.gameObject.activeSelf)
			return false;
		
		return true;
	}
}

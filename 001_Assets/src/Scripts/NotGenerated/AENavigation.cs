/*
 * Keeps a stack of popup IDs where only the top popup is shown. Push hides the current top and
 * shows the new one after that hide finishes. Pull hides the top and then reshows the one below
 * it, and Clear hides the top and empties the stack.
 */
using UnityEngine;
using System.Collections.Generic;
using ALTEVEL;

public class AEPopupNavigation {
	
	string id;
	LinkedList<string> chain = new LinkedList<string>();
	static List<AEPopupNavigation> navs = new List<AEPopupNavigation>();
	voidEmpty onHidePush;
	voidEmpty onHidePull;

	public AEPopupNavigation(string id = null){
		this.id = id;
		navs.Add (this);
	}
	
	public void ReleaseByID(string id){
		for(int i = 0; i < navs.Count; i++){
			if(navs[i].id == id){
				navs.RemoveAt(i);
				i--;
			}
		}
	}
	
	public static void ReleaseAll(){
		navs.Clear();
	}
	
	public void Push(string popup_id){
		if (chain.Count != 0) {	
			AEPopup pop = AEPopup.GetPopUpByID(chain.Last.Value);
			chain.AddLast(popup_id);
			// The handler unsubscribes itself, so it runs for one hide only.
			onHidePush = delegate {
				pop.OnDidHide -= onHidePush;
				pop = AEPopup.GetPopUpByID(chain.Last.Value);
				pop.Show();
			};
			pop.OnDidHide += onHidePush;
			pop.Hide();
		} else {
			chain.AddLast(popup_id);
			AEPopup.GetPopUpByID(popup_id).Show();
		}
	}
	
	public void Pull(){
		// The stack must not be empty here, because chain.Last is null when it is.
		AEPopup pop = AEPopup.GetPopUpByID(chain.Last.Value);
		chain.RemoveLast();
		if (chain.Count > 0) {
			onHidePull = delegate {
				pop.OnDidHide -= onHidePull;
				pop = AEPopup.GetPopUpByID(chain.Last.Value);
				pop.Show();
			};
			pop.OnDidHide += onHidePull;
		}
		pop.Hide();
	}
	
	public void Clear(){
		AEPopup.GetPopUpByID(chain.Last.Value).Hide();
		chain.Clear();
	}
	
	/// <summary>
	/// Index 0 is the first popup pushed; an index past the end returns null.
	/// </summary>
	public string GetPopUpByIndex(int index){
		if (index < chain.Count) {
			var node = chain.First;
			for(int i = 0; i < index; i++){
				node = node.Next;
			}
			return node.Value;
		}
		return null;
	}
}

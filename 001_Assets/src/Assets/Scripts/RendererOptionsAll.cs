/*
 * Gives every Renderer in the object's hierarchy one sorting layer and order, recursing through
 * all children. parse runs at Start and again from updateOrdering.
 */
using UnityEngine;

public class RendererOptionsAll : MonoBehaviour {

	public int sortingOrder = 0;
	/// <summary>
	/// Used as a sorting layer ID.
	/// </summary>
	[HideInInspector]
	public int sortingLayer = 0;

	// Use this for initialization
	void Start () {
		parse (transform);
	}
	
	public void parse(Transform trs) {
		if(trs.GetComponent<Renderer>()) {
			trs.GetComponent<Renderer>().sortingLayerID = sortingLayer;
			trs.GetComponent<Renderer>().sortingOrder = sortingOrder;
		}
		
		foreach(Transform child in trs) {
			parse (child);
		}
	}

	/// <summary>
	/// bringToFront and bringToBack shift each renderer's current order by one rather than setting
	/// it, so repeated calls add up.
	/// </summary>
	public void bringToFront(Transform trs) {
		if(trs.GetComponent<Renderer>()) {
			trs.GetComponent<Renderer>().sortingLayerID = sortingLayer;
			trs.GetComponent<Renderer>().sortingOrder += 1;
		}
		
		foreach(Transform child in trs) {
			bringToFront(child);
		}
	}

	public void bringToBack(Transform trs) {
		if(trs.GetComponent<Renderer>()) {
			trs.GetComponent<Renderer>().sortingLayerID = sortingLayer;
			trs.GetComponent<Renderer>().sortingOrder -= 1;
		}
		
		foreach(Transform child in trs) {
			bringToBack(child);
		}
	}

	public void updateOrdering() {
		parse (transform);
	}
}

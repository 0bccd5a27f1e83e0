/*
 * Feeds two reusable scroll views through delegates. The vertical view's row count comes from the
 * inspector and it fills nothing. The horizontal view's count is randomized, and each of its rows
 * shows its index. A button rerolls that count, and an inspector flag scrolls back to row 0.
 */
using UnityEngine;
using ALTEVEL;
using System;

public class TestReusableScrollView : MonoBehaviour 
{

	public AEScrollViewHandler scrollView;
	public AEScrollViewHandler scrollViewH;
	public int count;
	public int countH;
	public bool scrollToOrigin;

	void Awake()
	{
		// The int Range excludes the upper bound, so the count is 0 to 24.
		countH = UnityEngine.Random.Range(0,25);

		scrollView.del_ItemsCount = ItemsCount;
		scrollView.del_SetItemAtRow = SetItemAtRow;


		scrollViewH.del_ItemsCount = ItemsCountH;
		scrollViewH.del_SetItemAtRow = SetItemAtRowH;


	}

	void OnDestroy()
	{
		// Unhooked on destroy so the views stop calling back into this component.
		scrollView.del_ItemsCount = null;
		scrollView.del_SetItemAtRow = null;

		scrollViewH.del_ItemsCount = null;
		scrollViewH.del_SetItemAtRow = null;
	}

	void Update()
	{
		if(scrollToOrigin)
		{
			scrollToOrigin = false;

			scrollViewH.SetScrollPositionAtRowAnimated(0);
		}
	}

	public void Click()
	{
		// The view reads the new count through ItemsCountH.
		countH = UnityEngine.Random.Range(0,25);
	}


	#region Call back

	int ItemsCount()
	{
		return count;
	}

	void SetItemAtRow(GameObject obj, int index)
	{
	}

	int ItemsCountH()
	{
		return countH;
	}

	void SetItemAtRowH(GameObject obj, int index)
	{
		// Each row prefab needs a tk2dTextMesh on its first child.
		obj.transform.GetChild(0).GetComponent<tk2dTextMesh>().text = index.ToString();
	}

	#endregion
	
}

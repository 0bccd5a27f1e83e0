/*
 * Publishes the transform under a mouse press statically, clearing it on release.
 */
using UnityEngine;

public class TestSegmentsIntersectionItem : MonoBehaviour 
{

	public static Transform selected;

	void OnMouseDown()
	{
		selected = transform;
	}

	void OnMouseUp()
	{
		selected = null;
	}

}

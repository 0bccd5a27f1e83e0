/*
 * Each frame draws the two segments AB and CD with square markers, then moves X to their
 * intersection.
 */
using UnityEngine;
using ALTEVEL;

public class TestSegmentsIntersection : MonoBehaviour 
{

	public Transform A,B,C,D,X;

	void Update () 
	{
		DrawRect(A.position, 0.15f, Color.green);
		DrawRect(B.position, 0.15f, Color.green);
		DrawRect(C.position, 0.15f, Color.green);
		DrawRect(D.position, 0.15f, Color.green);

		Debug.DrawLine(A.position, B.position, Color.green);
		Debug.DrawLine(C.position, D.position, Color.green);

		check();
	}

	void check()
	{
		Vector2 v;

		// When the segments do not cross, X is parked at (50,50,0); the Vector2 result puts X at z
		// 0.
		X.position = Mathg.CheckLinesIntersection(A.position, B.position, C.position, D.position, out v) ? v : Vector2.one * 50;
		DrawRect(X.position, 0.2f, Color.red);
	}

	/// <summary>
	/// Draws a square of half-side extend around v at v's own depth; Debug lines last one frame.
	/// </summary>
	void DrawRect(Vector3 v, float extend, Color c)
	{
		Debug.DrawLine(new Vector3(v.x-extend, v.y+extend,v.z), new Vector3(v.x+extend, v.y+extend,v.z), c);
		Debug.DrawLine(new Vector3(v.x+extend, v.y+extend,v.z), new Vector3(v.x+extend, v.y-extend,v.z), c);
		Debug.DrawLine(new Vector3(v.x+extend, v.y-extend,v.z), new Vector3(v.x-extend, v.y-extend,v.z), c);
		Debug.DrawLine(new Vector3(v.x-extend, v.y-extend,v.z), new Vector3(v.x-extend, v.y+extend,v.z), c);
	}
}

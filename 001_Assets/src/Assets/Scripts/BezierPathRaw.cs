using System.Collections.Generic;
using UnityEngine;

/// <summary>A path of cubic Bézier segments given by their points (start, control, control, end, ...).</summary>
public class BezierPathRaw
{
	protected List<Vector3> points = new List<Vector3>();

	/// <summary>One segment from p0 to p1 with the controls c1 and c2.</summary>
	public void setSpline(Vector3 p0, Vector3 c1, Vector3 c2, Vector3 p1)
	{
		points.Clear();
		points.Add(p0); points.Add(c1); points.Add(c2); points.Add(p1);
	}

	/// <summary>The point at t (0..1) of the segment.</summary>
	public Vector3 CalculateBezierPoint(int segment, float t)
	{
		int i = segment * 3;
		float u = 1 - t;
		return u * u * u * points[i] + 3 * u * u * t * points[i + 1] + 3 * u * t * t * points[i + 2] + t * t * t * points[i + 3];
	}
}

using System.Collections.Generic;
using UnityEngine;

/// <summary>A Bézier path set in the scene: its points (start, control, control, end, ...) in local space.</summary>
public class Curve : MonoBehaviour
{
	public List<Vector3> points = new List<Vector3>();

	public int curveCount { get { return (points.Count - 1) / 3; } }

	public Vector3 CalculateBezierPoint(int segment, float t)
	{
		int i = segment * 3;
		float u = 1 - t;
		return u * u * u * points[i] + 3 * u * u * t * points[i + 1] + 3 * u * t * t * points[i + 2] + t * t * t * points[i + 3];
	}
}

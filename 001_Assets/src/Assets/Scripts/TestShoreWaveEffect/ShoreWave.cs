/*
 * Declares serialized points, two colors and a jagged point array, with empty Start and Update.
 */
using UnityEngine;

public class ShoreWave : MonoBehaviour {

	public Vector3[] points;
	public Color colorPoint;
	public Color colorLine;


	public Vector3[][] arr;

	void Start () 
	{
		

	}

	void Update () 
	{
		

	}
}

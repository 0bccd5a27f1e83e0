/*
 * Fills the object with count copies of the trail, each child given a random tilt. Every frame,
 * each copy spins by speed and its first child by speed2, both scaled by frame time.
 */
using UnityEngine;
using ALTEVEL;

public class RotationTrail : MonoBehaviour {

	public int count;

	public Transform trail;

	private Transform[] trans;

	public Vector3 speed = Vector3.zero;
	public Vector3 speed2 = Vector3.zero;

	void Awake()
	{
		Vector2 A = new Vector2(0, -1);
		Vector2 B = new Vector2(0, 1);

		// With A (0,-1) and B (0,1): the first test fails, the second holds (0>=0, -1<1), giving
		// 0, plus Vector2.Angle 180, so it prints 180.
		Utils.print(" angle between "+A+" , "+B+" is "+(((A.x > B.x) && (A.y <= B.y) ? 0 : ((B.x >= A.x) && (A.y < B.y) ? 0 : ((A.x < B.x) && (B.y >= A.y) ? 90 : 270))) + Vector2.Angle(A,B)));

		trans = new Transform[count];

		for(int i = 0; i < count; ++i)
		{
			// The first slot reuses the trail itself; the others are clones. With count 0 the
			// array is empty and Update does nothing.
			Transform t = (i == 0) ? trail : (Instantiate(trail.gameObject) as GameObject).transform;
			t.parent = transform;
			t.localPosition = Vector3.zero;
			// Each trail needs at least one child; each Euler component lands between -360 and
			// 360.
			t.GetChild(0).localEulerAngles = Random.onUnitSphere * 360;
			trans[i] = t;
		}
	}

	void Update () 
	{
		foreach(Transform t in trans)
		{
			t.Rotate(speed * Time.deltaTime);
			t.GetChild(0).Rotate(speed2 * Time.deltaTime);
		}
	}
}

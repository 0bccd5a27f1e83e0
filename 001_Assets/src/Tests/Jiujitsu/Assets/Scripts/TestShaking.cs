/*
 * Shakes the target by ext for time seconds over rounds cycles, once for each tick of the
 * inspector flag.
 */
using UnityEngine;
using ALTEVEL;

public class TestShaking : MonoBehaviour {

	public Transform t;
	public Vector3 ext;
	public float time;
	public int rounds;
	public bool shake;

	void Update()
	{
		if(shake)
		{
			shake = false;

			t.ShakeTransform(ext, time, rounds);

		}
	}

}

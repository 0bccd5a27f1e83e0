/*
 * Starts an endless position ping-pong and a looping rotation on t3. Every 100th frame it sends t1
 * to a random point within five units, and every 300th frame it rescales t2.
 */
using UnityEngine;

using ALTEVEL;

public class DEBUGTweenEngine : MonoBehaviour {

	public Transform t1;
	public Transform t2;
	public Transform t3;

	// Use this for initialization
	void Start () {
		Tween.Create(t3, TweenParam.Position, 5)
			.Range(new Vector3(-5, 10, 0), new Vector3(5, -10, 0))
			.WrapMode(TweenWrapMode.PingPong)
			.Start();

		Tween.Create(t3, TweenParam.Rotation, 5)
			.RangeEnd(Vector3.one*360)
			.WrapMode(TweenWrapMode.Loop)
			.Start();
	}
	
	// Update is called once per frame
	void Update () {
		if(Time.frameCount%100 == 0)
		{
			Tween.Create(t1, TweenParam.Position, 1)
				.RangeEnd(Random.insideUnitCircle*5)
				.Start();
		}

		if(Time.frameCount%300 == 0)
		{
			Tween.Create(t2, TweenParam.Scale, 1)
				.RangeEnd(Random.insideUnitSphere)
				.Start();
		}
	}
}

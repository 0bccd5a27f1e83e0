/*
 * Tweens the transform from the origin to 5 units up and back over 5 seconds, repeating in
 * ping-pong.
 */
using UnityEngine;
using ALTEVEL;
using System;

public class TestTweenAndTimeScale : MonoBehaviour {

	public Transform trans;

	void Start()
	{
		Tween.Create(trans, TweenParam.Position, 5).Range(Vector3.zero, Vector3.up*5).WrapMode(TweenWrapMode.PingPong).Start();
	}

}

/*
 * Publishes the last awakened instance through a static field and can spin the quad one full turn.
 */
using UnityEngine;
using ALTEVEL;

public class EventTest : MonoBehaviour 
{
    public Transform quad;

	public static EventTest self;

    void Awake()
    {
		self = this;
    }

    void Rotate()
    {
        // Tweens the rotation from 0 to 360 degrees about z in half a second.
        Tween.Create(quad, TweenParam.Rotation, 0.5f).Range(Vector3.zero, Vector3.forward * 360f).Start();
    }

}

/*
 * Each left click toggles the cloud transforms in or out. When shown, the left clouds slide from
 * -p1 and the right clouds from p1 to p2 with a slowing end; when hidden, they slide back with a
 * slowing start. Each array needs at least four transforms, with durations of animTime times 1,
 * 0.7, 0.4 and 1.1. Every tween starts from the fixed point passed to Range, not from where the
 * cloud currently is.
 */
using UnityEngine;

using ALTEVEL;

public class BoomBeachClouds : MonoBehaviour {

    public Transform[] left;
    public Transform[] right;

    bool visible = false;

    public float animTime = 1;

    /// <summary>
    /// Off-screen point for the right clouds; the left clouds use its negation, (-20, -20, 0.01) by
    /// default.
    /// </summary>
    public Vector3 p1 = new Vector3(20, 20, -.01f);
    /// <summary>
    /// Resting point that both sides move to when shown.
    /// </summary>
    public Vector3 p2 = new Vector3(0, 0, -.01f);

	// Update is called once per frame
	void Update () {

        // visible flips before the direction is chosen, so the first click shows the clouds.
        if (Input.GetMouseButtonDown(0))
        {
            visible = !visible;
            if (visible)
            {
                Tween.Create(left[0], TweenParam.Position, animTime)
                    .Range(-p1, p2)
                    .LerpMode(TweenMode.SlowEnd)
                    .Start();

                Tween.Create(left[1], TweenParam.Position, animTime*.7f)
                    .Range(-p1, p2)
                    .LerpMode(TweenMode.SlowEnd)
                    .Start();

                Tween.Create(left[2], TweenParam.Position, animTime*.4f)
                    .Range(-p1, p2)
                    .LerpMode(TweenMode.SlowEnd)
                    .Start();

                Tween.Create(left[3], TweenParam.Position, animTime*1.1f)
                    .Range(-p1, p2)
                    .LerpMode(TweenMode.SlowEnd)
                    .Start();


                Tween.Create(right[0], TweenParam.Position, animTime)
                    .Range(p1, p2)
                    .LerpMode(TweenMode.SlowEnd)
                    .Start();

                Tween.Create(right[1], TweenParam.Position, animTime*.7f)
                    .Range(p1, p2)
                    .LerpMode(TweenMode.SlowEnd)
                    .Start();

                Tween.Create(right[2], TweenParam.Position, animTime*.4f)
                    .Range(p1, p2)
                    .LerpMode(TweenMode.SlowEnd)
                    .Start();

                Tween.Create(right[3], TweenParam.Position, animTime*1.1f)
                    .Range(p1, p2)
                    .LerpMode(TweenMode.SlowEnd)
                    .Start();
            }
            else
            {
                Tween.Create(left[0], TweenParam.Position, animTime)
                    .Range(p2, -p1)
                    .LerpMode(TweenMode.SlowStart)
                    .Start();

                // Delays of 0.3 and 0.6 of animTime pair with durations of 0.7 and 0.4. With
                // animTime 1, clouds 0 to 2 therefore finish leaving at one second and cloud 3 at
                // 1.1.
                Tween.Create(left[1], TweenParam.Position, animTime*.7f)
                    .Delayed(animTime*.3f)
                    .Range(p2, -p1)
                    .LerpMode(TweenMode.SlowStart)
                    .Start();

                Tween.Create(left[2], TweenParam.Position, animTime*.4f)
                    .Delayed(animTime*.6f)
                    .Range(p2, -p1)
                    .LerpMode(TweenMode.SlowStart)
                    .Start();

                Tween.Create(left[3], TweenParam.Position, animTime*1.1f)
                    .Range(p2, -p1)
                    .LerpMode(TweenMode.SlowStart)
                    .Start();


                Tween.Create(right[0], TweenParam.Position, animTime)
                    .Range(p2, p1)
                    .LerpMode(TweenMode.SlowStart)
                    .Start();

                Tween.Create(right[1], TweenParam.Position, animTime*.7f)
                    .Delayed(animTime*.3f)
                    .Range(p2, p1)
                    .LerpMode(TweenMode.SlowStart)
                    .Start();

                Tween.Create(right[2], TweenParam.Position, animTime*.4f)
                    .Delayed(animTime*.6f)
                    .Range(p2, p1)
                    .LerpMode(TweenMode.SlowStart)
                    .Start();

                Tween.Create(right[3], TweenParam.Position, animTime*1.1f)
                    .Range(p2, p1)
                    .LerpMode(TweenMode.SlowStart)
                    .Start();
            }
        }
	}
}

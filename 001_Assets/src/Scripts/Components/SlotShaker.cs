/*
 * Shakes its transform for a set duration after startShaking, then snaps it back to the starting
 * position. Elapsed time uses unscaled delta, so the shake ignores Time.timeScale.
 */
using UnityEngine;
using Saga;
using Saga.Common;

public class SlotShaker : MonoBehaviour {

    public float duration;
    public float amplitude;
    public float frequency;

    private bool isShaking = false;
    private float durationElapsed = 0;

    private Vector3 position0;
    private float phase;

    void Start () {
    }

    void Update () {
    
        if (isShaking) {
            durationElapsed += Time.unscaledDeltaTime;
            float t = Mathf.Clamp01(durationElapsed/duration);

            // PingPong equals amplitude*t for t up to 1, so the swing grows linearly. For example,
            // with amplitude 0.1 at t 0.5 it is 0.05. X and Y share one value, so the motion runs
            // along a diagonal.
            float deltaX = Mathf.Sin(2*Mathf.PI*t*frequency+phase) * Mathf.PingPong(amplitude*t, amplitude);
            float deltaY = Mathf.Sin(2*Mathf.PI*t*frequency+phase) * Mathf.PingPong(amplitude*t, amplitude);

            transform.position += new Vector3(deltaX, deltaY, 0);

            if (t == 1) {
                isShaking = false;
                transform.position = position0;
            }
        }
    }

    public void startShaking() {
        // A call during a running shake is ignored, so the rest position is never captured
        // mid-shake.
        if (!isShaking) {
            isShaking = true;
            durationElapsed = 0;

            position0 = transform.position;
            phase = Random.Range(0f, 2*Mathf.PI);
        }

    }
}

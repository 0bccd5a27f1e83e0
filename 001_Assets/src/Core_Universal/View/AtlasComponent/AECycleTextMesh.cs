/*
 * Shows a string as a floating label that moves from this object's origin to destination while
 * fading in and then out. A small ring of label copies is reused, so quick successive calls can
 * overlap. Awake clones sample until there are pregenerateCount labels and hides them all.
 * ShowText takes the next label in round-robin order, starts its movement and fade tweens, and
 * schedules the label to deactivate after animTime.
 */
using UnityEngine;

public class AECycleTextMesh : MonoBehaviour
{
    public TMPro.TextMeshPro sample;

    public Vector2 destination = new Vector2();

    public int pregenerateCount = 3;

    public float animTime = 1;

    int index = 0;

    TMPro.TextMeshPro[] lbs;

    Color c1, c2;

    void Awake()
    {
        c1 = sample.color;
        c2 = c1;
        // c2 keeps sample's authored color and c1 is the same color fully transparent, so every
        // label starts out invisible.
        c1.a = 0;
        sample.color = c1;

        // pregenerateCount must be at least 1, because lbs[0] is assigned without a check.
        lbs = new TMPro.TextMeshPro[pregenerateCount];
        lbs[0] = sample;

        for (int i = 1; i < pregenerateCount; i++)
        {
            TMPro.TextMeshPro lb = Object.Instantiate(sample);
            lb.transform.parent = transform;
            lbs[i] = lb;
        }

        foreach (TMPro.TextMeshPro lb in lbs)
        {
            lb.gameObject.SetActive(false);
        }
    }

    public void ShowText(string text)
    {
        TMPro.TextMeshPro lb = lbs[index];

        lb.text = text;
        lb.gameObject.SetActive(true);
        lb.transform.localPosition = Vector3.zero;

        ALTEVEL.Tween
        .Create(lb.transform, ALTEVEL.TweenParam.Position, animTime)
        .RangeEnd(destination)
        .LerpMode(ALTEVEL.TweenMode.Smooth)
        .Start();

        ALTEVEL.Tween
        .Create(lb.transform, ALTEVEL.TweenParam.TextMeshProColor, animTime * 0.2f)
        .Range(c1, c2)
        .LerpMode(ALTEVEL.TweenMode.Smooth)
        .Start();

        // The fade-in takes the first 20% of animTime and the fade-out the last 20%: with animTime
        // 1, the fade-out starts at 0.8 s and ends at 1.0 s, when the delayed callback deactivates
        // the label.
        ALTEVEL.Tween
        .Create(lb.transform, ALTEVEL.TweenParam.TextMeshProColor, animTime * 0.2f)
        .Range(c2, c1)
        .LerpMode(ALTEVEL.TweenMode.Smooth)
        .Delayed(animTime * 0.8f)
        .Start();

        ALTEVEL.TweenEngine.Instance.InvokeDelayed(() =>
        {
            lb.gameObject.SetActive(false);
            return false;
        }, animTime);

        // With pregenerateCount 3, the fourth call reuses the first label even if its earlier
        // tweens are still running.
        index = (index + 1) % lbs.Length;
    }
    
    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawLine(this.transform.TransformPoint(Vector3.zero), this.transform.TransformPoint(destination));
    }
}

using UnityEngine;

/// <summary>
/// Because of this attribute, Update also runs in the editor, so the object follows the curve
/// without entering play mode.
/// </summary>
[ExecuteInEditMode()]
public class CurveConstrain : MonoBehaviour
{
    public Curve curve;
    public float position;
    public float time = 1.0f;
    public bool loop;
    public bool constrainPosition = true;
    public bool constrainRotation = true;
    public bool animate = true;

    private float elapsed;
    /// <summary>
    /// Index of the curve segment being traversed, from 0 to curveCount minus one.
    /// </summary>
    private int currentSegment;
    /// <summary>
    /// World position from the previous frame; comparing it with _new_p gives the heading used for
    /// rotation.
    /// </summary>
    private Vector3 _old_p;
    private Vector3 _new_p;
    private float timeForSegment = 1;

    // Use this for initialization
    void OnEnable()
    {
        if (animate)
        {
            elapsed = 0;
            currentSegment = 0;
            if (curve != null)
            {
                // The total time is split evenly across segments; for example, time 1 over 4
                // segments gives 0.25 seconds each.
                timeForSegment = time / curve.curveCount;
                _old_p = curve.transform.TransformPoint(curve.CalculateBezierPoint(currentSegment, 0));
                _new_p = _old_p;
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (animate)
        {
            elapsed += Time.deltaTime;
        }
        else
        {
            // Truncation picks the segment; for example, position 0.3 on 4 segments gives segment
            // 1.
            currentSegment = (int)(position * curve.curveCount);
            float t = (timeForSegment / Mathf.Round(curve.curveCount));
            elapsed = ((position / t) - Mathf.Round(currentSegment)) * timeForSegment;
        }

        // Progress within the segment, clamped so a long frame stops exactly at the segment end.
        var t01 = Mathf.Clamp01(elapsed / timeForSegment);
        if (constrainPosition)
        {
            _new_p = curve.transform.TransformPoint(curve.CalculateBezierPoint(currentSegment, t01));
            transform.position = _new_p;
        }

        if (constrainRotation)
        {
            Vector3 forward = _new_p - _old_p;
            // Skips the rotation when the object has not moved, since LookRotation needs a nonzero
            // direction.
            if (forward != Vector3.zero)
            {
                Quaternion rotation = Quaternion.LookRotation(forward);
                transform.rotation = rotation;
            }
        }
        _old_p = _new_p;


        // The exact comparison holds because Clamp01 returns 1 whenever elapsed reaches
        // timeForSegment.
        if (t01 == 1)
        {
            currentSegment++;
            elapsed = 0;
            if (currentSegment >= curve.curveCount)
            {
                if (loop)
                {
                    // Reuses OnEnable's reset to restart from segment 0.
                    OnEnable();
                }
                else
                {
                    // Disabling the component stops Update, leaving the object at the curve's end.
                    enabled = false;
                }
            }
        }
    }

    public static Vector3 CalculateBezierPoint(float t, Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3)
    {
        // In cubic Bernstein form, t of 0 returns p0 and t of 1 returns p3, while p1 and p2 pull
        // the path in between.
        float u = 1 - t;
        float tt = t * t;
        float uu = u * u;
        float uuu = uu * u;
        float ttt = tt * t;

        Vector3 p = uuu * p0; //first term
        p += 3 * uu * t * p1; //second term
        p += 3 * u * tt * p2; //third term
        p += ttt * p3; //fourth term

        return p;
    }
}

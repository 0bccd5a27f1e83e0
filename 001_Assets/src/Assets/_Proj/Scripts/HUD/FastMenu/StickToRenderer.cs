/*
 * Each LateUpdate, places this object at a point of the target's bounds plus offset; for example,
 * a pivot of (0.5, 1, 0) is the top center.
 */
using UnityEngine;

public class StickToRenderer : MonoBehaviour
{
    public Renderer target;
    public Vector3 pivot;
    public Vector3 offset;

    void LateUpdate()
    {
        if (target == null) return;
        Bounds b = target.bounds;
        transform.position = b.min + Vector3.Scale(b.size, pivot) + offset;
    }
}

/*
 * Classifies a short swipe into one of eight directions and sends it to IDragDirectionHandler
 * components on the same GameObject. Pointer down opens a window. OnDrag adds each pointer delta
 * to a running sum while the window is open. Once timeTreshold unscaled seconds have passed,
 * Update normalizes the sum, maps it to a DragDirection, sends it unless it is None, and clears
 * the gesture. A pointer up before the window ends drops the gesture silently.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class DragHelper : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler {
    [System.NonSerialized]
    private float k = 0.5f;
    public float timeTreshold = 0.1f;

    [System.NonSerialized]
    private bool pushed;
    [System.NonSerialized]
    private float timeTresholdElapsed;

    [System.NonSerialized]
    private Vector2 direction;

    void Start() {
        pushed = false;
    }




    /// <summary>
    /// Quantizes one normalized component into -1, 0 or 1 using the threshold k (0.5).
    /// </summary>
    private int q(float f) {
        if (f >= k)
            return 1;
        if (f <= -k)
            return -1;
        return 0;
    }

    private bool eq(float f, int i) {
        return q(f) == i;
    }

    /// <summary>
    /// Both components must reach ±0.5 for a diagonal. For example, (0.8, 0.6) gives TopRight,
    /// while (0.95, 0.31) gives Right, because 0.31 falls below k.
    /// </summary>
    public DragDirection getDirection(float x, float y) {
        DragDirection dir = DragDirection.None;

        if (eq(x, 1) && eq(y, 1))
            return DragDirection.TopRight;
        if (eq(x, 1) && eq(y, 0))
            return DragDirection.Right;
        if (eq(x, 1) && eq(y, -1))
            return DragDirection.BottomRight;

        if (eq(x, -1) && eq(y, 1))
            return DragDirection.TopLeft;
        if (eq(x, -1) && eq(y, 0))
            return DragDirection.Left;
        if (eq(x, -1) && eq(y, -1))
            return DragDirection.BottomLeft;

        if (eq(x, 0) && eq(y, 1))
            return DragDirection.Top;
        if (eq(x, 0) && eq(y, 0))
            return DragDirection.None;
        if (eq(x, 0) && eq(y, -1))
            return DragDirection.Bottom;

        return dir;
    }


    void Update() {
        if (pushed) {
            timeTresholdElapsed += Time.unscaledDeltaTime;
            if (timeTresholdElapsed >= timeTreshold) {
                // If no drag delta arrived, the vector stays zero after Normalize, so it maps to
                // None and no event is sent.
                direction.Normalize();

                DragDirection dir = getDirection(direction.x, direction.y);
                if (dir != DragDirection.None)
                    callDragged(dir);

                pushed = false;
                direction = Vector2.zero;
                timeTresholdElapsed = 0;
            }
        }
    }

    public void OnPointerDown(PointerEventData eventData) {
        pushed = true;
        timeTresholdElapsed = 0f;
        direction = Vector2.zero;
    }

    /// <summary>
    /// Clearing pushed before the window ends means Update never classifies the drag. The next
    /// pointer down resets the sum and the timer.
    /// </summary>
    public void OnPointerUp(PointerEventData eventData) {
        pushed = false;
    }

    public void OnDrag(PointerEventData eventData) {
        if (pushed) {
            direction += eventData.delta;
        }
    }

    private void callDragged(DragDirection direction) {
        ExecuteEvents.Execute<IDragDirectionHandler>(gameObject, null, (x, y) => x.OnDraggedInDirection(direction));
    }


}

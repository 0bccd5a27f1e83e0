/*
 * Lets a tk2d UI item be dragged onto other items in targets. The player must hold briefly and
 * nearly still before a drag starts; the dragItem visual then follows the touch, and the first
 * receiving target under it is flagged as in range. On release, DragEnd runs on both the source
 * and the target when the touch is over a target; otherwise DragCancel runs. Subclasses override
 * DragStart, DragEnd, DragCancel and DragRange to react, while the base versions only keep
 * inDragRange up to date.
 */
using System.Collections;
using System.Collections.Generic;
using ALTEVEL;
using UnityEngine;

[RequireComponent(typeof(tk2dUIItem))]
public class AEDragnDropItem : MonoBehaviour
{
    /// <summary>
    /// Send items can start drags, Receive items accept drops, Bidirectional (alias Both) does
    /// both, and None does neither.
    /// </summary>
    public enum DragDir
    {
        None,
        Send,
        Receive,
        Bidirectional,
        Both = Bidirectional
    }

    public DragDir dragDir = DragDir.Bidirectional;

    public List<AEDragnDropItem> targets;

    public Transform dragItem;

    tk2dUIItem uiItem;

    Vector3 touchDownPos;

    bool isPressed = false;

    bool dragging = false;

    bool inDragRange = false;

    AEDragnDropItem itemInRange = null;

    protected virtual void Awake()
    {
        uiItem = GetComponent<tk2dUIItem>();

        // dragItem must be assigned, and it stays hidden until a drag starts.
        if (dragItem.gameObject.activeSelf)
            dragItem.gameObject.SetActive(false);
    }

    protected virtual void Start()
    {
    }

    protected virtual void OnDestroy()
    {
    }

    protected virtual void OnEnable()
    {
        // Handlers are attached only while the item is enabled, so a disabled item ignores
        // presses.
        uiItem.OnDown += OnDown;
        uiItem.OnRelease += OnRelease;
    }

    protected virtual void OnDisable()
    {
        uiItem.OnDown -= OnDown;
        uiItem.OnRelease -= OnRelease;
    }

    protected virtual void Update()
    {
        if (dragging)
        {
            Vector3 dragPos = worldDragPosition;
            dragItem.position = dragPos;

            AEDragnDropItem inDragRangeItem = null;
            // Targets are checked in list order and the first hit wins, so when targets overlap
            // the earlier one takes the drop. Null entries and this item itself are skipped.
            foreach (AEDragnDropItem item in targets)
            {
                if (item != null)
                {
                    if (item.dragDir == DragDir.Receive || item.dragDir == DragDir.Bidirectional)
                    {
                        if (item != this && Mathg.PointInRectBounds((Vector2)dragPos, item.itemBounds))
                        {
                            inDragRangeItem = item;
                            break;
                        }
                    }
                }
            }

            // DragRange is called only when the target changes. Leaving every target clears the
            // old one, and entering a new target clears the previous one before flagging the new
            // one.
            if (inDragRangeItem == null)
            {
                if (itemInRange != null && itemInRange.inDragRange)
                {
                    itemInRange.DragRange(false);
                    itemInRange = null;
                }
            }
            else if (!inDragRangeItem.inDragRange)
            {
                if (itemInRange != null)
                {
                    itemInRange.DragRange(false);
                }

                itemInRange = inDragRangeItem;
                itemInRange.DragRange(true);
            }
        }
    }

    protected virtual void DragStart()
    {
    }

    protected virtual void DragEnd(bool isSource)
    {
        inDragRange = false;
    }

    protected virtual void DragCancel()
    {
        inDragRange = false;
    }

    protected virtual void DragRange(bool inOrOut)
    {
        inDragRange = inOrOut;
    }

    void OnDown()
    {
        isPressed = true;
        touchDownPos = worldDragPosition;
        StartCoroutine(coDelayDrag());
    }

    void OnRelease()
    {
        isPressed = false;

        if (dragging)
        {
            if (itemInRange != null)
            {
                DragEnd(true);

                // DragEnd(true) runs subclass code, so itemInRange is checked again before the
                // target is notified.
                if (itemInRange != null)
                {
                    itemInRange.DragEnd(false);
                }
            }
            else
            {
                DragCancel();
            }
        }

        dragging = false;
        itemInRange = null;
        inDragRange = false;

        dragItem.gameObject.SetActive(false);
    }

    Vector3 worldDragPosition
    {
        get
        {
            // Uses the first camera in Camera.allCameras and keeps dragItem's current z, so the
            // visual stays at its own depth.
            Vector3 v = Camera.allCameras[0].ScreenToWorldPoint(uiItem.Touch.position);
            v.z = dragItem.transform.position.z;
            return v;
        }
    }

    Bounds itemBounds
    {
        get
        {
            // Without a Collider2D this returns a zero-size Bounds at the origin.
            return (GetComponent<Collider2D>() == null) ? new Bounds() : GetComponent<Collider2D>().bounds;
        }
    }

    void startDrag()
    {
        // A Bidirectional item needs the press to still be held, but a Send item starts even if
        // its release came in the final frame of the delay.
        if ((isPressed && dragDir == DragDir.Bidirectional) || dragDir == DragDir.Send)
        {
            if (uiItem.ParentUIItem != null)
            {
                tk2dUIScrollableArea scrollableArea = uiItem.ParentUIItem.GetComponent<tk2dUIScrollableArea>();

                if (scrollableArea != null)
                {
                    scrollableArea.backgroundUIItem.Release();
                }
            }

            dragging = true;
            dragItem.position = worldDragPosition;
            dragItem.gameObject.SetActive(true);
            DragStart();
        }
    }

    protected AEDragnDropItem TargetItem
    {
        get
        {
            return itemInRange;
        }
    }

    protected void CancelDrag()
    {
        uiItem.Exit();
        uiItem.Release();
    }

    IEnumerator coDelayDrag()
    {
        // The loop waits for about 0.1125 s of frames while the press is held and the touch has
        // moved less than 0.4 world units. The drag starts only if the delay ran out: for example,
        // moving 0.5 units, or releasing after 0.05 s, leaves delay above 0 and no drag starts.
        float delay = 0.1125f;

        while (isPressed && delay >= 0 && Vector3.Distance(touchDownPos, worldDragPosition) < 0.4f)
        {
            delay -= Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }

        if (delay <= 0)
        {
            startDrag();
        }
    }
}

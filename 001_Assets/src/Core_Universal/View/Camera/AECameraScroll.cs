using System;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class AECameraScroll : MonoBehaviour
{
    public static void StopScrollingOnButtonTouchedDown()
    {
        foreach (AECameraScroll s in s_list)
        {
            s.beginScrollInside = false;
        }
    }

    public bool scrollEnabled = true;
    public bool zoomEnabled = true;

    [Range(0, 1)]
    public float easingSpeed = 0.85f;

    public Vector2 elasticMargin = Vector2.zero;

    [Range(0, 1)]
    public float inputOffsetTop;

    [Range(0, 1)]
    public float inputOffsetRight;

    [Range(0, 1)]
    public float inputOffsetBottom;

    [Range(0, 1)]
    public float inputOffsetLeft;

    public Rect rect;

    Transform trans;
    Camera cam;
    Vector2 extend;
    Vector3 lastPos, deltaPosWorld;

    bool touchInput;
    float lastDistance;
    float[] zoom_points = new float[] { 12, 19, 26 };

    bool beginOneTouch;
    bool beginScrollInside;

    static List<AECameraScroll> s_list = new List<AECameraScroll>();

    void Awake()
    {
        trans = transform;
        cam = GetComponent<Camera>();
        extend = cam.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0)) - trans.position;
        touchInput = Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer;

        s_list.Add(this);
    }

    void OnDestroy()
    {
        s_list.Remove(this);
    }

    void Update()
    {
		if( !R.InputEnabled )
		{
			return;
		}

        if (zoomEnabled && touchInput && Input.touchCount > 1)
        {
            beginOneTouch = false;

            if (Input.GetTouch(1).phase == TouchPhase.Began)
            {
                lastDistance = Vector2.Distance(Input.GetTouch(0).position, Input.GetTouch(1).position);
            }
            else
            {
                float currentDistance = Vector2.Distance(Input.GetTouch(0).position, Input.GetTouch(1).position);
                float lastOrthBackup = cam.orthographicSize;

                if (currentDistance > dpi * 0.05f)
                {
                    cam.orthographicSize = Mathf.Clamp(lastOrthBackup - (currentDistance - lastDistance) * (12.5f / dpi), 10.24f, maxOrthoSize);
                }

                lastDistance = currentDistance;

                if (lastOrthBackup != cam.orthographicSize)
                {
                    extend = cam.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0)) - trans.position;
                }
            }
        }

        if (scrollEnabled)
        {
            float _threshold = 1.25f;

            if (touchInput) // for touch devices
            {
                if (Input.touchCount == 1)
                {
                    if (Input.GetTouch(0).phase == TouchPhase.Began)
                    {
                        beginOneTouch = true;
                        beginScrollInside = !onInputOffset;

                        deltaPosWorld = Vector3.zero;
                        lastPos = mousePosition;
                    }
                    else if (Input.GetTouch(0).phase == TouchPhase.Moved && beginScrollInside)
                    {
                        deltaPosWorld = (screenToWorld(mousePosition) - screenToWorld(lastPos));
                        lastPos = mousePosition;
                    }
                    else if (Input.GetTouch(0).phase == TouchPhase.Ended && beginScrollInside)
                    {
                        deltaPosWorld = (screenToWorld(mousePosition) - screenToWorld(lastPos)); //easing
                        lastPos = mousePosition;
                    }
                }
            }
            else // for non-touch devices
            {
                if (Input.GetMouseButtonDown(0))
                {
                    beginOneTouch = true;
                    beginScrollInside = !onInputOffset;

                    deltaPosWorld = Vector3.zero;
                    lastPos = mousePosition;
                }
                else if (Input.GetMouseButton(0) && beginScrollInside)
                {
                    deltaPosWorld = (screenToWorld(mousePosition) - screenToWorld(lastPos)); //easing	
                    lastPos = mousePosition;
                }
                else if (Input.GetMouseButtonUp(0) && beginScrollInside)
                {
                    deltaPosWorld = (screenToWorld(mousePosition) - screenToWorld(lastPos)); //easing
                    lastPos = mousePosition;
                }
            }
        }

        scrolling();
        elastic();
    }

    private float dpi
    {
        get
        {
            return Screen.dpi == 0 ? 180 : Screen.dpi;
        }
    }

    private Vector3 mousePosition
    {
        get
        {
            var pos = Input.mousePosition;
            if (onInputOffset)
            {
                return lastPos;
            }
            return pos;
        }
    }

    private Vector3 screenToWorld(Vector3 v)
    {
        return cam.ScreenToWorldPoint(v);
    }

    private bool onInputOffset
    {
        get
        {
            Vector3 v = Input.mousePosition;

            return v.x < Screen.width * inputOffsetLeft ||
                v.x > Screen.width * (1 - inputOffsetRight) ||
                v.y < Screen.height * inputOffsetBottom ||
                v.y > Screen.height * (1 - inputOffsetTop);
        }
    }

    private float maxOrthoSize
    {
        get
        {
            return (rect.height - 2 * elasticMargin.y) * 0.5f;
        }
    }

    void scrolling()
    {
        Vector3 pos = trans.position;

        pos -= deltaPosWorld;

        deltaPosWorld = (deltaPosWorld.magnitude < 0.075f) ? Vector3.zero : deltaPosWorld * easingSpeed;

        bool moving = false;

        if (pos.x < rect.x + extend.x)
        {
            pos.x = rect.x + extend.x;
            deltaPosWorld.x = 0;
            moving = true;
        }
        else if (pos.x > rect.x + rect.width - extend.x)
        {
            pos.x = rect.x + rect.width - extend.x;
            deltaPosWorld.x = 0;
            moving = true;
        }

        if (pos.y > rect.y - extend.y)
        {
            pos.y = rect.y - extend.y;
            deltaPosWorld.y = 0;
            moving = true;
        }
        else if (pos.y < rect.y - rect.height + extend.y)
        {
            pos.y = rect.y - rect.height + extend.y;
            deltaPosWorld.y = 0;
            moving = true;
        }

        if (moving || beginOneTouch)
        {
            trans.position = pos;
        }
    }

    void elastic()
    {
#if UNITY_STANDALONE || UNITY_WEBPLAYER || UNITY_EDITOR
        if (deltaPosWorld == Vector3.zero)
#else
		if (Input.touchCount == 0 && deltaPosWorld == Vector3.zero)
#endif
        {
            Vector3 pos = trans.position;

            Vector3 v3 = new Vector3(0, 0, pos.z);

            if (pos.x - extend.x < rect.x + elasticMargin.x)
            {
                v3.x = rect.x + extend.x + elasticMargin.x;
            }
            else if (pos.x + extend.x > rect.x + rect.width - elasticMargin.x)
            {
                v3.x = rect.x + rect.width - extend.x - elasticMargin.x;
            }
            else
            {
                v3.x = pos.x;
            }

            if (pos.y + extend.y > rect.y - elasticMargin.y)
            {
                v3.y = rect.y - extend.y - elasticMargin.y;
            }
            else if (pos.y - extend.y < rect.y - rect.height + elasticMargin.y)
            {
                v3.y = rect.y - rect.height + extend.y + elasticMargin.y;
            }
            else
            {
                v3.y = pos.y;
            }

            if (pos != v3)
            {
                trans.position = (Vector3.Distance(pos, v3) < 0.02f) ? v3 : Vector3.Lerp(pos, v3, Time.deltaTime * 8);
            }
        }
    }

    void zoom_fix()
    {
        foreach (float f in zoom_points)
        {
            if (f == cam.orthographicSize)
            {
                return;
            }
        }

        float min = float.MaxValue;
        int minIdx = 0;

        for (int i = 0; i < zoom_points.Length; i++)
        {
            if (Mathf.Abs(zoom_points[i] - cam.orthographicSize) < min)
            {
                min = Mathf.Abs(zoom_points[i] - cam.orthographicSize);
                minIdx = i;
            }
        }

        cam.orthographicSize = (min < 0.05f) ? zoom_points[minIdx] : Mathf.Lerp(cam.orthographicSize, zoom_points[minIdx], Time.deltaTime * 8);
        extend = cam.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0)) - trans.position;
    }

    public Vector3 ClampInBoundsPosition(Vector3 _pos)
    {
        if (_pos.x < rect.x + extend.x + elasticMargin.x)
        {
            _pos.x = rect.x + extend.x + elasticMargin.x;
        }
        else if (_pos.x > rect.x + rect.width - extend.x - elasticMargin.x)
        {
            _pos.x = rect.x + rect.width - extend.x - elasticMargin.x;
        }

        if (_pos.y > rect.y - extend.y - elasticMargin.y)
        {
            _pos.y = rect.y - extend.y - elasticMargin.y;
        }
        else if (_pos.y < rect.y - rect.height + extend.y + elasticMargin.y)
        {
            _pos.y = rect.y - rect.height + extend.y + elasticMargin.y;
        }

        _pos.z = trans.localPosition.z;

        return trans.parent.InverseTransformPoint(_pos);
    }

    public bool isScrollAnimating { get; private set; }

    public float GetAnimTimeByDistanceFrom(Vector3 wpos, float unitsPerSecond)
    {
        float distance = Vector2.Distance(trans.position, wpos);

        return Mathf.Clamp(distance / unitsPerSecond, 0.1f, 3.0f);
    }

    public void MovePosition(Vector2 wPos, ALTEVEL.voidEmpty OnFinish = null, float animTime = 0)
    {
        animTime = Mathf.Max(0, animTime);

        if (animTime == 0)
        {
            trans.localPosition = ClampInBoundsPosition(wPos);

            if (OnFinish != null)
                OnFinish();
        }
        else
        {
            isScrollAnimating = true;

            ALTEVEL.Tween
            .Create(trans, ALTEVEL.TweenParam.Position, animTime)
            .RangeEnd(ClampInBoundsPosition(wPos))
            .LerpMode(ALTEVEL.TweenMode.SlowStartEnd)
            .LerpMode(ALTEVEL.TweenMode.Smooth)
            .SetOnFinish((anim) => { if (OnFinish != null) OnFinish(); isScrollAnimating = false; })
            .Start();
        }
    }
}

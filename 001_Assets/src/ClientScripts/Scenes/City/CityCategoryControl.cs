/*
 * Shows or hides its child buttons with staggered fades while locking its x position to another
 * transform. Awake stores the children in forward and reversed order, and Start applies the
 * inspector's visible value instantly. ToogleVisible runs the animation and refuses new toggles
 * until it ends.
 */
using ALTEVEL;

using UnityEngine;

public class CityCategoryControl : MonoBehaviour
{


    public static CityCategoryControl self;
    public bool visible;
    bool animating;
    Transform[] t_visible;
    Transform[] t_invisible;
    public Transform moveByX;
    public float diffX;

    public float animTime = 0.5f;
    public float delay = 0.1f;

    void Awake()
    {
        self = this;

        t_visible = new Transform[transform.childCount];
        t_invisible = new Transform[transform.childCount];
        // Showing walks t_visible, so the first child fades in first. Hiding walks t_invisible, so
        // the last child fades out first.
        for (int i = 0; i < transform.childCount; i++)
        {
            t_visible[i] = transform.GetChild(i);          
            t_invisible[i] = transform.GetChild((transform.childCount - i) - 1);
        }

    }

    void Start()
    {
        // visible is flipped here because ToogleVisible flips it back. With both times zeroed, the
        // inspector value is applied at once; for example, true ends as true with every button
        // faded in immediately.
        visible = !visible;
        float prevAnimTime = animTime;
        float prevDelay = delay;
        animTime = 0f;
        delay = 0f;
        ToogleVisible();
        animTime = prevAnimTime;
        delay = prevDelay;
    }


    void LateUpdate()
    {
        Vector3 p = transform.position;
        // LateUpdate runs after Update, so this frame's position of moveByX is used.
        p.x = moveByX.position.x + diffX;
        transform.position = p;
    }

    void OnDestroy()
    {
        self = null;
    }

    public void ToogleVisible()
    {
        if (animating)
            return;
        visible = !visible;
        animating = true;
        for (int i = 0; i < transform.childCount; i++)
        {
            // bt_trans is declared inside the loop, so each delayed delegate captures its own
            // transform. visible is a field read when the delegate runs, and it cannot change
            // meanwhile because toggles are refused until animating clears.
            Transform bt_trans = visible ? t_visible[i] : t_invisible[i];
            Button b = bt_trans.GetComponent<Button>();
            if (b != null)
                b.Active = visible;
            TweenEngine.Instance.InvokeDelayed(delegate
            {
                Utils.Fade(bt_trans, visible, animTime);
                Utils.IterateChildren(bt_trans, delegate(Transform t)
                {
                    Utils.Fade(t, visible, animTime);
                }, int.MaxValue);
                return false;
            }, delay * i);
        }
        // Unlocks after the last fade ends. With 5 children, delay 0.1 and animTime 0.5, that is
        // 0.9 after the call.
        TweenEngine.Instance.InvokeDelayed(delegate
        {
            animating = false;
            return false;
        }, delay * transform.childCount + animTime);
    }
}

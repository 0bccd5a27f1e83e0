/*
 * Fades a tutorial overlay sprite in and out with a color tween, and enables its UI item only
 * while it is shown. Awake keeps the authored color and a fully transparent copy, widens the
 * sprite to the screen's aspect ratio and deactivates the object. Show and Hide do nothing when
 * already in that state, so repeated calls don't restart the tweens. Hide deactivates the object
 * only once its fade-out finishes.
 */
using UnityEngine;

public class TutorialFade : MonoBehaviour
{
    tk2dSlicedSprite sprite;
    Color c1, c2;

    public tk2dUIItem uiItem { get; private set; }
    bool visible = false;
    float animTime = 0.5f;

    void Awake()
    {
        uiItem = GetComponent<tk2dUIItem>();
        sprite = GetComponent<tk2dSlicedSprite>();
        c1 = sprite.color;
        c2 = c1;
        c2.a = 0;

        // Width is the height times the screen's aspect ratio: on a 1920x1080 screen a height of
        // 10 gives a width of about 17.78.
        sprite.dimensions = new Vector2(((float)Screen.width / (float)Screen.height) * sprite.dimensions.y, sprite.dimensions.y);
        gameObject.SetActive(false);
    }

    public void Show()
    {
        if (!visible)
        {
            uiItem.enabled = true;
            visible = true;
            gameObject.SetActive(true);
            sprite.color = c2;
            ALTEVEL.Tween.Create(transform, ALTEVEL.TweenParam.tk2dSpriteColor, animTime)
                .RangeEnd(c1)
                .Start();
        }
    }

    public void Hide()
    {
        if (visible)
        {
            uiItem.enabled = false;
            visible = false;
            sprite.color = c1;
            ALTEVEL.Tween.Create(transform, ALTEVEL.TweenParam.tk2dSpriteColor, animTime)
                .RangeEnd(c2)
                .SetOnFinish((anim) => { gameObject.SetActive(false); })
                .Start();
        }
    }
}

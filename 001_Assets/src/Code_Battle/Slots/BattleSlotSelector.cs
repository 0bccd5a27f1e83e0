/*
 * Fades the image color between two colors over a set time, advanced each frame in Update while
 * the animation is not None. startAnimation only resets timer and settings; Update blends, then
 * restarts or stops at each cycle's end.
 */
using UnityEngine;
using UnityEngine.UI;

public class BattleSlotSelector : MonoBehaviour
{
    private int repeatCount;
    public Image image;
    private SelectorAnimations animation;
    private float timeElapsed;
    private float timeTotal;
    private Color colorA;
    private Color colorB;

    private void Awake()
    {
    }

    private void Update()
    {
        if (animation != SelectorAnimations.None)
        {
            timeElapsed += Time.deltaTime;

            float p = Mathf.Clamp01(timeElapsed / timeTotal);
            if (animation == SelectorAnimations.FadeOut)
            {
                p = 1 - p;
            }
            else if (animation == SelectorAnimations.FadeInOut)
            {
                // Rise and fall: at a quarter of the time p is 0.5, at half it peaks at colorB, at
                // three quarters it is 0.5 again.
                if (p < 0.5f)
                {
                    p = p * 2;
                }
                else
                {
                    p = 1 - (p - 0.5f) * 2;
                }
            }

            image.color = Color.Lerp(colorA, colorB, p);

            if (timeElapsed >= timeTotal)
            {
                // Count 0 runs one cycle and 2 runs three, since each restart passes count minus
                // one; a negative count stays negative and repeats until stopAnimation.
                if (repeatCount <= -1 || repeatCount > 0)
                {
                    startAnimation(animation, colorA, colorB, timeTotal, repeatCount - 1);
                }
                else
                {
                    stopAnimation();
                }
            }
        }
    }

    public void startAnimation(SelectorAnimations type, Color a, Color b, float t = 0.5f, int count = 0)
    {
        animation = type;
        timeElapsed = 0.0f;
        timeTotal = t;
        colorA = a;
        colorB = b;
        repeatCount = count;
    }

    public void stopAnimation()
    {
        animation = SelectorAnimations.None;
    }

    public void startAnimation(SelectorAnimations type, Color c, float t = 0.15f, int count = 0)
    {
        // Blends from whatever color the image shows now.
        startAnimation(type, image.color, c, t, count);
    }
}

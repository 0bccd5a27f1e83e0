/*
 * On each enable, resets the RectTransform to zero size delta, unit scale and zero position, so it
 * fills its anchor area.
 */
using UnityEngine;

public class EnlargeInParentRect : MonoBehaviour
{
    void OnEnable()
    {
        RectTransform rect = GetComponent<RectTransform>() as RectTransform;
        rect.sizeDelta = new Vector2(0, 0);
        rect.localScale = Vector2.one;
        rect.anchoredPosition = Vector2.zero;
    }

    void Update()
    {
    }
}

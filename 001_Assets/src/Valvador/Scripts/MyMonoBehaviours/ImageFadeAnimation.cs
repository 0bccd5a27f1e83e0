/*
 * Pulses an Image's alpha between startAlpha and endAlpha with no end, starting from the midpoint.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class ImageFadeAnimation : MonoBehaviour
{
    public float time = 1f;
    public float startAlpha = 0f;
    public float endAlpha = 1f;

    private float timeElapsed = 0f;
    private Image image;

    void Start()
    {
        image = GetComponent<Image>();    
    }

    void Update()
    {
        timeElapsed += Time.deltaTime;
        // time acts as a frequency: the sine is remapped from -1..1 to 0..1 and repeats time times
        // per second. With time 1, alpha reaches endAlpha at 0.25 s and startAlpha at 0.75 s.
        float alpha = Mathf.SmoothStep(startAlpha, endAlpha, Mathf.Sin(timeElapsed * (float)Math.PI * 2 * time) / 2 + 0.5f);
        image.color = new Color(image.color.r, image.color.g, image.color.b, alpha);
    }
}

/*
 * Scrolls a TextMeshPro label as a marquee: coRun rotates the padded text left by one character
 * every speed seconds and shows the first textLength characters. Setting Text stops and restarts
 * the loop, and re-enabling resumes from the saved full text.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

using ALTEVEL;

[RequireComponent(typeof(TMPro.TextMeshPro))]
public class RunningText : MonoBehaviour
{
    public bool IsPlaying { get; private set; }

    public float speed = 0.1f;
    public bool playAutomaticaly = false;
    public int textLength;
    public string Text
    {
        get { return txt.text; }
        set { this.Stop(); txt.text = value; this.Play(); }
    }
    TMPro.TextMeshPro txt;
    string fullText;
    
    void Awake()
    {
        txt = GetComponent<TMPro.TextMeshPro>();
    }

    void OnEnable()
    {
        if (playAutomaticaly || IsPlaying)
        {
            // While playing, txt.text holds only a clipped window, so the full text is restored
            // and IsPlaying is cleared to let coRun's guard pass.
            if (IsPlaying) txt.text = fullText;
            IsPlaying = false;
            StartCoroutine("coRun");
        }
    }

    void OnDisable()
    {
        StopCoroutine("coRun");
    }

    public void Play()
    {
        StartCoroutine("coRun");
    }

    public void Stop()
    {
        IsPlaying = false;
        StopCoroutine("coRun");
    }

    IEnumerator coRun()
    {
        var sb = new StringBuilder(txt.text);
        sb.Append("          ");
        Utils.print(" ==========>>>> IsPlaying : "+IsPlaying + " max text len : "+ textLength +" text len : "+sb.Length);

        // Scrolls only when the padded text is longer than textLength; for example, 5 characters
        // plus 10 spaces gives 15, which is longer than 12.
        if (!IsPlaying && sb.Length != 0 && textLength < sb.Length)
        {
            fullText = txt.text;
            IsPlaying = true;
            while (true)
            {
                sb.Append(sb[0]);
                sb.Remove(0, 1);
                txt.text = sb.ToString().Substring(0, Mathf.Clamp(textLength, 0, sb.Length));
                yield return new WaitForSeconds(speed);
            }
        }
    }
}    

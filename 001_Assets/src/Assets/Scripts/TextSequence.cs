/*
 * Reveals a Text label bit by bit, like a typewriter. On enable it takes the label's current text
 * as the source and clears the label. Every timeForLetter unscaled seconds it appends the next
 * chunk: in showWords mode, a run of letters or digits plus the one character after it; otherwise,
 * a single character. It stops once the whole source has been shown.
 */
using System;
using UnityEngine.UI;

using UnityEngine;

public class TextSequence : MonoBehaviour {

    public Text textLabel;
    public string text;
    public float timeForLetter = 1;
    private float timeForLetterElapsed = 0;
    private int letterIndex = 0;
    private bool finished;
    public bool showWords = true;

    void OnEnable() {
        text = textLabel.text;
        textLabel.text = string.Empty;

        finished = false;
        letterIndex = 0;

        // The timer starts full, so the first chunk appears on the first Update instead of after a
        // full interval.
        timeForLetterElapsed = timeForLetter;
    }

    void Update() {
        if (!finished) {
            timeForLetterElapsed += Time.unscaledDeltaTime;
            if (timeForLetterElapsed >= timeForLetter) {
                timeForLetterElapsed = 0;
                textLabel.text += getNextChars(ref letterIndex);
            }
        }
    }

    /// <summary>
    /// Traced for "Hi, you" in word mode: the chunks are "Hi," then " " then "you". A
    /// non-alphanumeric character is consumed alone only when it does not directly follow a word.
    /// For an empty source nothing is appended and finished is never set, so Update keeps ticking.
    /// </summary>
    string getNextChars(ref int index) {
        string str = string.Empty;

        if (index < text.Length) {

            if (showWords) {
                char nextChar = text[index];
                if (!Char.IsLetterOrDigit(nextChar)) {
                    str += nextChar;
                    index++;
                }
                while (Char.IsLetterOrDigit(nextChar)) {
                    str += nextChar;
                    index++;

                    if (index < text.Length) {
                        nextChar = text[index];
                        if (!Char.IsLetterOrDigit(nextChar)) {
                            str += nextChar;
                            index++;
                            break;
                        }
                    } else {
                        break;
                    }
                }
            } else {
                str += text[index];
                index++;
            }
            if (index >= text.Length)
                finished = true;
        }

        return str;
    }
}

/*
 * Scrolls a vertical scroll view back toward its bottom after a pause without touch. Update counts
 * the time since the last push or release, and while not pushed, once that time reaches
 * timeToReset, it eases the normalized position toward 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class AutoScroll : MonoBehaviour {
    public ScrollRect scroller;
    public float scrollSpeed = 0;

    public bool vertical = true;

    private float timeToResetElapsed = 0;
    public float timeToReset = 2;

    private bool pushed = false;
    // Update is called once per frame
    void Update () {
        if(!pushed) {
            if(timeToResetElapsed >= timeToReset) {
                if(vertical) {
                    // Each frame moves a deltaTime*scrollSpeed share of the remaining gap, so the
                    // default scrollSpeed of 0 leaves the view still; with vertical off nothing
                    // moves.
                    scroller.verticalNormalizedPosition = Mathf.Lerp(scroller.verticalNormalizedPosition, 0, Time.deltaTime * scrollSpeed);
                }
            }
            
        }
        timeToResetElapsed += Time.deltaTime;
    }

    private void OnActionItemPushed() {
        pushed = true;
        timeToResetElapsed = 0;
    }

    private void OnActionItemReleased() {
        pushed = false;
        timeToResetElapsed = 0;
    }
}

/*
 * Hides its GameObject in the first frame with any touch or a left mouse press.
 */
using UnityEngine;

public class DeactivateOnTouch : MonoBehaviour
{
    void Update()
    {
        if (Input.touchCount >= 1)
        {
            gameObject.SetActive(false);
        }
        else if (Input.GetMouseButtonDown(0))
        {
            gameObject.SetActive(false);
        }
    }
}

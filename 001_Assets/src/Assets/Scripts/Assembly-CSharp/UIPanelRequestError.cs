/*
 * Holds references to a description text and to restart and retry buttons.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPanelRequestError : MonoBehaviour
{
    public Text textDescription;
    public Button buttonRestart;
    public Button buttonRetry;

    public void OnEnable()
    {
    }
}

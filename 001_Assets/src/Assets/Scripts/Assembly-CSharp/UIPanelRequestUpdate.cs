/*
 * Holds references to a description text and an update button.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPanelRequestUpdate : MonoBehaviour
{
    public Text textDescription;
    public Button buttonUpdate;

    public void OnEnable()
    {
    }
}

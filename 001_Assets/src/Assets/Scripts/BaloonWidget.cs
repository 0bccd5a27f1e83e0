/*
 * Holds references to a balloon's text, hand object and info object.
 */
using UnityEngine;
using UnityEngine.UI;

public class BaloonWidget : MonoBehaviour {
    public Text textContent;
    public GameObject gameObjectHand;
    public GameObject gameObjectInfo;
}

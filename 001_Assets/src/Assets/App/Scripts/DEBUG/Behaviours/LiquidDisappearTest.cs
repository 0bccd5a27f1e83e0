/*
 * A Unity component whose Start and Update callbacks do nothing.
 */
using UnityEngine;

using ALTEVEL;

public class LiquidDisappearTest : MonoBehaviour {

    void Start()
    {
    }

    void Update()
    {
    }
}

/*
 * Logs mouse presses and releases on this object. While dragging, it moves the object to the mouse
 * pixel position times 0.02, so (500, 300) becomes (10, 6, 0).
 */
using UnityEngine;

using ALTEVEL;

public class MonoInput : MonoBehaviour {

	void OnMouseDown()
	{
        Utils.print("OnMouseDown: " + name);
    }

    void OnMouseDrag()
    {
        transform.position = Input.mousePosition*.02f;
    }

    void OnMouseUp()
    {
        Utils.print("OnMouseUp: " + name);
    }

    void OnMouseUpAsButton()
    {
        Utils.print("OnMouseUp AS BUTTON: " + name);
    }
}

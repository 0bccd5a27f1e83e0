/*
 * Compares the Inspector fields with private copies each frame, logging show when it changes and
 * copying stamina.
 */
using UnityEngine;

using ALTEVEL;

public class LoadingScreenTest : MonoBehaviour {

    public bool show;
    bool _show;

    [Range(0, 256)]
    public float stamina;
    float _stamina;

	// Update is called once per frame
	void Update () {

	    if (_show != show)
	    {
	        Utils.print("show : " + show);
	        _show = show;
	    }

	    if (stamina != _stamina)
	    {
	        _stamina = stamina;
	    }
	}
}

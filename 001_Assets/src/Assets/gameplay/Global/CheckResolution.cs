/*
 * On start, halves the screen resolution when the current width or height reaches maxResolution
 * and applies the fullscreen setting. Example: with maxResolution 2560, a 3840x2160 display
 * becomes 1920x1080. Left at 0, every display is halved.
 */
using UnityEngine;

public class CheckResolution : MonoBehaviour
{
	public int maxResolution;
	public bool fullscreen;

	// Use this for initialization
	void Start ()
	{
		if (Screen.currentResolution.width >= maxResolution || Screen.currentResolution.height >= maxResolution)
		{
			int newWidth = Screen.currentResolution.width / 2;
			int newHeight = Screen.currentResolution.height / 2;
			Screen.SetResolution(newWidth, newHeight, fullscreen);
			GameConsole.LogWarningFormat("Screen resolution changed to {0}x{1}", newWidth, newHeight);
		}
	}
}

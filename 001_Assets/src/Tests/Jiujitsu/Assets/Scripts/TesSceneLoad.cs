/*
 * Starts an async load of loadScene whenever the inspector flag is ticked.
 */
using UnityEngine;

public class TesSceneLoad : MonoBehaviour
{

	public bool load;

	public string loadScene = string.Empty;

	void Update()
	{
		if(load)
		{
			// Cleared first, so each tick of the flag starts one load.
			load = false;

			Application.LoadLevelAsync(loadScene);
		}
	}

}

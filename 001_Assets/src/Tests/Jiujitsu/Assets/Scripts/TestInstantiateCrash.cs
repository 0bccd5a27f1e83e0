/*
 * Draws three on-screen buttons along the bottom 5% of the screen. Each click instantiates one
 * sample: a plain object, a TextMeshPro text or an overlay effect. The copy is placed at a random
 * point on a sphere of radius dispersion around the origin.
 */
using UnityEngine;
using TMPro;

public class TestInstantiateCrash : MonoBehaviour 
{

	public GameObject sample;
	public TextMeshPro sample_txt;
	public GameObject sample_overlay;

	float dispersion = 5;

	void OnGUI () 
	{
		// Font size is 1% of screen height, e.g. 1080 px gives 10.
		GUI.skin.button.fontSize = (int)(Screen.height * 0.01f);

		// The three buttons span 0–30%, 30–60% and 60–100% of the width.
		if(GUI.Button(new Rect(0, Screen.height * 0.95f, Screen.width * 0.3f, Screen.height * 0.05f), "INSTATIATE QUEST BUTTON!"))
		{
			GameObject obj = Instantiate(sample);
			obj.transform.position = Random.onUnitSphere * dispersion;
		}

		if(GUI.Button(new Rect(Screen.width * 0.3f, Screen.height * 0.95f, Screen.width * 0.3f, Screen.height * 0.05f), "INSTATIATE TextMeshPro"))
		{
			TextMeshPro txt = Instantiate(sample_txt);
			txt.transform.position = Random.onUnitSphere * dispersion;
		}

		if(GUI.Button(new Rect(Screen.width * 0.6f, Screen.height * 0.95f, Screen.width * 0.4f, Screen.height * 0.05f), "INSTATIATE GAMEOBJECT \n EFFECT OVERLAY"))
		{
			GameObject obj = Instantiate(sample_overlay);
			obj.transform.position = Random.onUnitSphere * dispersion;
		}

	}
}

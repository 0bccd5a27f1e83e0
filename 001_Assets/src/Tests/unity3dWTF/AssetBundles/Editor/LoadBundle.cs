/*
 * Spins a transform each frame and, once the on-screen button or the loadAsset flag asks for it,
 * runs a coroutine that fetches a streaming-assets bundle file and then starts a thread.
 */
using UnityEngine;
using System.Collections;
using SimpleJSON;
using ALTEVEL;
using System.Threading;

public class LoadBundle : MonoBehaviour {

	
	public bool loadAsset;

	public Transform t;
	public SpriteRenderer sr;

	void Update()
	{
		if(loadAsset)
		{
			// Cleared before starting so each request launches one coroutine, not one per frame.
			loadAsset = false;
			StartCoroutine(load());
		}

		t.Rotate(1,1,1);
	}

	void OnGUI()
	{
		if(GUI.Button(new Rect(5,5,Screen.width * 0.125f, Screen.height * 0.05f), "load bundle!"))
			loadAsset = true;
	}

	IEnumerator load()
	{
		var w = new WWW(Utils.FilePath("file://"+Application.streamingAssetsPath, "sample_bundle.unity3d"));

		while(!w.isDone)
		{
			yield return new WaitForEndOfFrame();
		}

		long sec = System.DateTime.Now.Ticks;

		Thread thread = new Thread(new ThreadStart(delegate { Utils.print("To do");  }));
		thread.Start();

	}

}

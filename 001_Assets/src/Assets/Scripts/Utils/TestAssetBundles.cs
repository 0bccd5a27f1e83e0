using UnityEngine;
using System;
using System.Collections;
using Saga.Utils;
using Saga.Database.Entities;

#if UNITY_EDITOR
#endif

public class CachingLoadExample : MonoBehaviour
{
 
	public string BundleURL;
	public string AssetName;
	public int version;
 
	void Start()
	{
		StartCoroutine(DownloadAndCache ());
	}
 
	private IEnumerator DownloadAndCache ()
	{
        
        // Wait for the Caching system to be ready
        while (!Caching.ready)
			yield return null;
 
		// Load the AssetBundle file from Cache if it exists with the same version or download and store it in the cache
		using(WWW www = WWW.LoadFromCacheOrDownload (BundleURL, version)) {
			yield return www;
			if (www.error != null)
				throw new Exception("WWW download had an error:" + www.error);
			AssetBundle bundle = www.assetBundle;
			if (AssetName == string.Empty)
                Debug.LogError("To do");
			else
                Debug.LogError("To do");
 
			// Unload the AssetBundles compressed contents to conserve memory
			bundle.Unload(false);
		} // memory is freed from the web stream (www.Dispose() gets called implicitly)
	}
}

class NonCachingLoadExample : MonoBehaviour
{
    public string BundleURL;
    public string AssetName;
 
    // Use this for initialization
    IEnumerator Start()
    {
        using (WWW www = new WWW(BundleURL)) {
            yield return www;
            if (www.error != null)
                throw new Exception("WWW download had an error:" + www.error);
            AssetBundle bundle = www.assetBundle;
            if (AssetName == string.Empty)
                Debug.LogError("To do");
            else
                Debug.LogError("To do");
 
            // Unload the AssetBundles compressed contents to conserve memory
            bundle.Unload(false);
 
       } // memory is freed from the web stream (www.Dispose() gets called implicitly)
    }
}

public class TestAssetBundles : IScene {
	public string url = "http://localhost/saga/data/Standalone/EN/dead_forest_swamp.unity3d";

	float timeStarted = 0;



	// Use this for initialization
	public override void initDelayed () {
		base.initDelayed ();

		timeStarted = Time.realtimeSinceStartup;

        BattlePackLoader.Load(gameObject, url, 10001, OnPackLoaded, OnPackLoadFailed);
	}
	

    private void OnPackLoaded(AssetBundle assetBundle)
    {
        GameConsole.Log("Pack loaded in " + (Time.realtimeSinceStartup - timeStarted) + " (s). Spawning...");

        GameObject.Instantiate(assetBundle.mainAsset);
        GameConsole.Log ("Pack spawned");
    }

    private void OnPackLoadFailed(string error)
    {
        GameConsole.LogError("Pack loading error: ");
        GameConsole.LogError(error);
    }

	// Update is called once per frame
	public override void update () {
		base.update ();
	}


    #region console functions
	public string load(string[] pars) {
        if (pars != null && pars.Length > 0)
        {
            BattlePackLoader.Load(gameObject, url, Saga.Utils.Convert.toInt(pars[0]), OnPackLoaded, OnPackLoadFailed);
        }
        return string.Empty;
	}
    #endregion

}

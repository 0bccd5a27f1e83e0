using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AssetBundleLoader : MonoBehaviour {
	public string BundleURL;
	public int version;

    public delegate void AssetBundleCallback(AssetBundle assetBundle);
    public delegate void AssetBundleErrorCallback(string error);

    private event AssetBundleCallback OnLoaded;
    private event AssetBundleErrorCallback OnFailed;

    void callLoaded(AssetBundle assetBundle)
    {
        if (OnLoaded != null)
        {
            OnLoaded(assetBundle);
        }
    }

    void callError(string error)
    {
        if (OnFailed != null)
        {
            OnFailed("Couldn't load asset bundle '" + BundleURL + "'\n" + error);
        }
    }

	public static AssetBundleLoader Load(GameObject go, string BundleURL, int version, AssetBundleCallback OnLoaded, AssetBundleErrorCallback OnFailed) {
		AssetBundleLoader abl = go.AddComponent<AssetBundleLoader> ();
		abl.BundleURL = BundleURL;
		abl.version = version;
		abl.OnLoaded = OnLoaded;
		abl.OnFailed = OnFailed;
		return abl;
	}
    
    
    void Start()
	{
        StartCoroutine(DownloadAndCache ());
	}
 
	IEnumerator DownloadAndCache ()
	{
        // Wait for the Caching system to be ready
        while (!Caching.ready)
			yield return null;
 
		// Load the AssetBundle file from Cache if it exists with the same version or download and store it in the cache
		using(WWW www = WWW.LoadFromCacheOrDownload (BundleURL, version))
        {
			yield return www;
            if (www.error != null)
            {
                callError(www.error);
                yield break;
            }
			AssetBundle bundle = www.assetBundle;

            callLoaded(bundle);
			
			// Unload the AssetBundles compressed contents to conserve memory
			bundle.Unload(false);
            
		} // memory is freed from the web stream (www.Dispose() gets called implicitly)
    }
}

/*
 * Fetches an asset bundle from Unity's cache when the same URL and version are already cached, or
 * downloads and caches it otherwise, and reports the result through callbacks. Load attaches the
 * component to a GameObject and stores the URL, version and callbacks. Unity then calls Start,
 * which runs the download coroutine. On success the bundle goes to the loaded callback. On failure
 * the error text, prefixed with the URL, goes to the failed callback.
 */
using System.Collections;
using UnityEngine;

public class BattlePackLoader : MonoBehaviour
{
    public delegate void AssetBundleCallback(AssetBundle assetBundle);
    public delegate void AssetBundleErrorCallback(string error);

    event AssetBundleCallback OnLoaded;
    event AssetBundleErrorCallback OnFailed;

    public string BundleURL;
    public int version;

    void callLoaded(AssetBundle assetBundle)
    {
        if (OnLoaded != null) OnLoaded(assetBundle);
    }

    void callError(string error)
    {
        if (OnFailed != null) OnFailed("Couldn't load asset bundle '" + BundleURL + "'" + "\n" + error);
    }

    public static BattlePackLoader Load(
        GameObject go, string BundleURL, int version, AssetBundleCallback OnLoaded, AssetBundleErrorCallback OnFailed)
    {
        // attach the component
        var loader = go.AddComponent<BattlePackLoader>();
        loader.BundleURL = BundleURL;
        loader.version = version;
        loader.OnLoaded = OnLoaded;
        loader.OnFailed = OnFailed;
        return loader;
    }

    void Start()
    {
        StartCoroutine(DownloadAndCache());
    }

    IEnumerator DownloadAndCache()
    {
        // Wait for the Caching system to be ready
        while (!Caching.ready)
            yield return null;

        // Load the AssetBundle file from Cache if it exists with the same version or download and store it in the cache
        using (var www = WWW.LoadFromCacheOrDownload(BundleURL, version))
        {
            yield return www;
            
            if (www.error != null)
            {
                callError(www.error);
                yield break;
            }

            AssetBundle bundle = www.assetBundle;

            callLoaded(bundle);

            // The loaded callback has to take what it needs before it returns, because
            // Unload(false) frees the bundle's data here while keeping objects already loaded from
            // it.
            if (bundle != null) bundle.Unload(false);
        }
    }
}

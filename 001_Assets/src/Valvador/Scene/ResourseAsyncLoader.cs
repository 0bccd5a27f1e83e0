/*
 * Creates a loader object that, on its first Update, loads the resource at path, warns if it is
 * missing, and passes it or null to the callback with no spawned object. It then destroys itself.
 */
using UnityEngine;

// Loads one resource on a later frame and hands it to a callback
public class ResourseAsyncLoader : MonoBehaviour
{
    public delegate void LoadedHandler(Object obj, GameObject spawnedObject);

    public string path;
    private LoadedHandler loaded;

    public static ResourseAsyncLoader NewLoader(string path, LoadedHandler loaded, bool showOverlay = true)
    {
        GameObject go = new GameObject("loader " + path);
        ResourseAsyncLoader loader = go.AddComponent<ResourseAsyncLoader>();
        loader.path = path;
        loader.loaded = loaded;
        return loader;
    }

    void Update()
    {
        Object obj = Resources.Load(path);
        if (obj == null)
        {
            GameConsole.LogWarningFormat("Resource '{0}' not found", path);
        }
        if (loaded != null)
        {
            loaded(obj, null);
        }
        // Destroying the object ends the loader after one Update, so the load runs once.
        Destroy(gameObject);
    }
}

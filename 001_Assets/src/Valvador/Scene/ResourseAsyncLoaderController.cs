using System.Collections.Generic;
using UnityEngine;

// Loads a scene's resources one by one and reports the progress to its listeners
public class ResourseAsyncLoaderController : MonoBehaviour
{
    public string[] resources = new string[0];
    private List<IResourceAsyncLoaderListener> listeners = new List<IResourceAsyncLoaderListener>();
    private int loadedCount;

    public void registerListener(IResourceAsyncLoaderListener listener)
    {
        if (!listeners.Contains(listener))
        {
            listeners.Add(listener);
        }
    }

    public void StartLoad()
    {
        loadedCount = 0;
        foreach (var l in listeners) l.OnStarted();
        loadNext();
    }

    private void loadNext()
    {
        if (loadedCount >= resources.Length)
        {
            foreach (var l in listeners.ToArray()) l.OnFinished();
            return;
        }
        ResourseAsyncLoader.NewLoader(resources[loadedCount], OnLoaded, false);
    }

    private void OnLoaded(Object obj, GameObject spawnedObject)
    {
        loadedCount++;
        foreach (var l in listeners) l.OnProgressChanged((float)loadedCount / resources.Length);
        loadNext();
    }
}

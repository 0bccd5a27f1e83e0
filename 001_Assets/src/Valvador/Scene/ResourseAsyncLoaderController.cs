using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>Loads the scene's resources one a frame and tells its listeners the start, the progress and the end.</summary>
public class ResourseAsyncLoaderController : MonoBehaviour
{
	public string[] resources = new string[0];
	readonly List<IResourceAsyncLoaderListener> listeners = new List<IResourceAsyncLoaderListener>();

	public void registerListener(IResourceAsyncLoaderListener listener)
	{
		if (!listeners.Contains(listener)) listeners.Add(listener);
	}

	public void StartLoad()
	{
		StartCoroutine(load());
	}

	IEnumerator load()
	{
		foreach (var l in listeners.ToArray()) l.OnStarted();
		for (int i = 0; i < resources.Length; i++)
		{
			yield return null;
			Resources.Load(resources[i]);
			foreach (var l in listeners.ToArray()) l.OnProgressChanged((i + 1f) / resources.Length);
		}
		foreach (var l in listeners.ToArray()) l.OnFinished();
	}
}

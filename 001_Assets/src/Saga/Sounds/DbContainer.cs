using System.Collections.Generic;
using UnityEngine;

/// <summary>A MonoBehaviour holding named objects (clips, prefabs), found by name.</summary>
public class DbContainer<T> : MonoBehaviour where T : Object
{
	public List<T> objects = new List<T>();

	public T find(string name)
	{
		return objects.Find(o => o != null && o.name == name);
	}

	public void add(T obj)
	{
		if (find(obj.name) == null) objects.Add(obj);
	}

	public void removeAllObjects()
	{
		foreach (Transform child in transform)
			Destroy(child.gameObject);
	}
}

/*
 * Managers register in a static list while alive and are found by object name. Each manager keeps
 * prefabs loaded from Resources and looks them up by name. create spawns a copy at a position with
 * no rotation, names it after the prefab and adds a PrefabManagerItem that points back to this
 * manager.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>Named prefabs (loaded from Resources), found by the manager's object name; creates tagged copies.</summary>
public class PrefabManager : MonoBehaviour
{
	static readonly List<PrefabManager> managers = new List<PrefabManager>();
	public List<GameObject> prefabs = new List<GameObject>();

	public static PrefabManager findManagerByName(string name)
	{
		return managers.Find(m => m != null && m.name == name);
	}

	void Awake()
	{
		managers.Add(this);
	}

	void OnDestroy()
	{
		managers.Remove(this);
	}

	/// <summary>Adds the prefab at a Resources path.</summary>
	public void addPrefab(string path)
	{
		GameObject prefab = Resources.Load<GameObject>(path);
		// A missing path, or a prefab already in the list, adds nothing.
		if (prefab != null && !prefabs.Contains(prefab)) prefabs.Add(prefab);
	}

	public GameObject findPrefabByName(string name)
	{
		return prefabs.Find(p => p != null && p.name == name);
	}

	public GameObject create(string name, Vector3 position)
	{
		GameObject prefab = findPrefabByName(name);
		if (prefab == null) return null;
		GameObject go = (GameObject)Instantiate(prefab, position, Quaternion.identity);
		go.name = name;
		go.AddComponent<PrefabManagerItem>().manager = this;
		return go;
	}
}

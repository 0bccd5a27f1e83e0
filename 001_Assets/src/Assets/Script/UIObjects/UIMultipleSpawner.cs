/*
 * Makes active copies of template objects chosen by name, optionally placing them under this
 * transform, and removes them again. In clear, a template that sits among the children is only
 * deactivated. Every other child is destroyed.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIMultipleSpawner : MonoBehaviour {
	public GameObject[] prefabs;

	public void clear()
	{
		List<Transform> l = new List<Transform>();
		foreach (Transform t in transform) {
			l.Add(t);
		}
		foreach (Transform t in l) {
			bool found = false;
			foreach (GameObject go in prefabs) {
				if (t.gameObject == go) {
					go.SetActive(false);
					found = true;
					break;
				}
			}
			if (!found) {
				GameObject.Destroy(t.gameObject);
			}
		}
	}

	public GameObject findPrefab(string prefabName)
	{
		foreach (GameObject go in prefabs) {
			// The first template with an exactly matching name is returned, or null when none
			// matches.
			if (go.name == prefabName) {
				return go;
			}
		}
		return null;
	}

	public GameObject spawn(string prefabName, bool attach)
	{
		GameObject prefab = findPrefab(prefabName);
		if (prefab) {
			GameObject go = GameObject.Instantiate(prefab) as GameObject;
			if (go) {
				if (attach) {
					go.transform.SetParent(transform);
					// Resetting scale and zeroing z keep the copy at unit size and flat within its
					// new parent.
					go.transform.localScale = Vector3.one;
					go.transform.localPosition = new Vector3(
						go.transform.localPosition.x,
						go.transform.localPosition.y,
						0.0f
					);
				}
				go.SetActive(true);
			}
			return go;
		}
		return null;
	}

	public T spawn<T>(string prefabName, bool attach) where T : MonoBehaviour
	{
		GameObject go = this.spawn(prefabName, attach);
		if (go) {
			return go.GetComponent<T>();
		}
		return null;
	}
}

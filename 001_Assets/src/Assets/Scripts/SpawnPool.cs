/*
 * Reuses game objects by name: spawn first looks for an inactive pooled object with a matching
 * name and reactivates it, and otherwise instantiates the named prefab and adds the clone to the
 * pool. destroy either deactivates the object for reuse or removes and destroys it.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpawnPool : MonoBehaviour {


    public PrefabManager prefabManager;
    public Transform parentTransform;
    /// <summary>
    /// When false, objects are never reused: spawn skips the pool search and destroy frees them.
    /// </summary>
    public bool deactivateOnDestroy = true;
    [HideInInspector]
    public List<GameObject> pool = new List<GameObject>();

    /// <summary>
    /// Returns null when no inactive match exists and no prefab has that name.
    /// </summary>
    public GameObject spawn(string aname) {
        if (deactivateOnDestroy) {
            GameObject go = findInactiveGameObject(aname);
            if (go != null) {
                go.SetActive(true);
                return go;
            }
        }

        GameObject prefab = prefabManager.findPrefabByName(aname);
        if (prefab) {
            GameObject go = spawn(prefab);
            return go;
        }
        return null;
    }

    public GameObject spawn(string aname, Vector3 position) {
        GameObject go = spawn(aname);
        if (go) {
            go.transform.position = position;
        }
        return go;
    }

    public void destroy(GameObject obj) {
        if (obj) {
            if (deactivateOnDestroy) {
                obj.SetActive(false);
            } else {
                // Removing before Destroy keeps the pool from holding a destroyed object that
                // findInactiveGameObject would read.
                pool.Remove(obj);
                Destroy(obj);
            }
        }
    }

    GameObject findInactiveGameObject(string aname) {
        for (int i = 0; i < pool.Count; i++) {
            if (!pool[i].activeSelf && pool[i].name == aname) {
                return pool[i];
            }
        }

        return null;
    }

    GameObject spawn(GameObject prefab) {
        if (prefab) {
            GameObject obj = (GameObject)Instantiate(prefab);
            // Instantiate appends "(Clone)" to the name, so resetting it lets later name lookups
            // match this object.
            obj.name = prefab.name;
            if (parentTransform) {
                obj.transform.SetParent((Transform)parentTransform);
            }
            pool.Add(obj);
            return obj;
        }
        return null;
    }
}

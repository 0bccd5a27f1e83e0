/*
 * Creates prefab instances as children of this object and tracks them in a list, with an optional
 * cap and optional pooling. With reuse on, Start pre-fills inactive instances up to maxChildCount,
 * and create hands out an inactive one or recycles one from the oldest end when the pool is full.
 * spawn places the new object at the front or back according to appendToTop. check then trims from
 * the opposite end, so the oldest items go first.
 */
using UnityEngine;
using System.Collections.Generic;

public class UISpawner : MonoBehaviour {
	public GameObject prefab;
	public bool appendToTop = false;
	/// <summary>
	/// A value of 0 or less means there is no cap; it is compared against integer list counts.
	/// </summary>
	public float maxChildCount = 0;
	public bool reuse = false;

	/// <summary>
	/// create takes a pooled object out of this list, and spawn puts it back at the front or end.
	/// </summary>
	private List<GameObject> _items = new List<GameObject>();

	private void Start()
	{
		if (reuse && maxChildCount > 0) {
            // The loop starts from the current count, so items already tracked count toward the
            // cap; a cap of 5 gives 5 inactive children in total.
            for (int i=_items.Count; i<maxChildCount; i++) {
                var item = Instantiate(prefab);
                item.transform.SetParent(transform);
                item.SetActive(false);
                _items.Add(item);
            }
		}
	}

	public void clear()
	{
		foreach (GameObject item in _items) {
			if (reuse) {
				item.SetActive(false);
			} else {
				GameObject.Destroy(item);
			}
		}
		// In pooling mode the list keeps the deactivated objects so they can be handed out again.
		if (!reuse) {
			_items.Clear();
		}
	}

	public void remove(GameObject item)
	{
		if (!reuse) {
			GameObject.Destroy(item);
			_items.Remove(item);
		} else {
			// Pooled items stay listed and are only deactivated, which lets findInactiveGameObject
			// return them later.
			item.SetActive(false);
		}
	}

	public void check()
	{
		if (maxChildCount > 0) {
			// With appendToTop the newest item sits at index 0, so the last item is the oldest;
			// otherwise index 0 is the oldest. With a cap of 3, a fourth spawn drops the oldest
			// item.
			while (_items.Count > maxChildCount) {
				if (appendToTop) {
					remove(_items[_items.Count - 1]);
				} else {
					remove(_items[0]);
				}
			}
		}
	}

	public List<GameObject> ToList
	{
		get { 
			// This is the live list, not a copy, so changing it changes what the spawner tracks.
			return _items;
		}
	}

	public List<T> createList<T>() where T : Component
	{
		List<T> r = new List<T>();
		List<GameObject> l = this.ToList;
		foreach (GameObject go in l) {
			// Items without a T component add null entries, so indexes stay aligned with ToList.
			r.Add(go.GetComponent<T>());
		}
		return r;
	}

	public GameObject findInactiveGameObject()
	{
		foreach (GameObject go in _items) {
			if (!go.activeSelf) {
				return go;
			}
		}
		return null;
	}

	public GameObject create()
	{
		if (reuse) {
			GameObject go = this.findInactiveGameObject();
			if (go == null) {
				// Every pooled item is active and the pool is at its cap, so the item at the
				// oldest end is detached and reused.
				if (maxChildCount > 0 && _items.Count == maxChildCount) {
					//recycle 
					if (appendToTop) {
						go = _items[_items.Count - 1];
					} else {
                        go = _items[0];
                    }
					go.transform.SetParent(null);
					go.SetActive(false);
					_items.Remove(go);
					return go;
				}
			} else {
				go.transform.SetParent(null);
				this._items.Remove(go);
				return go;
			}
		}
		// This path runs with no pooling, or when the pool is still below its cap.
		return GameObject.Instantiate(prefab) as GameObject;
	}

	public GameObject spawn(bool attach)
	{
        var go = create();

        if (go) {
            if (appendToTop) {
                // The newest item goes to index 0 and becomes the first sibling, so list order
                // matches hierarchy order.
                _items.Insert(0, go);
            } else {
                _items.Add(go);
            }
            if (attach) {
                go.transform.SetParent(transform);
                // After parenting, scale is reset and z is zeroed while x and y are kept.
                go.transform.localScale = Vector3.one;
                go.transform.localPosition = new Vector3(
                    go.transform.localPosition.x,
                    go.transform.localPosition.y,
                    0.0f
                );
                if (appendToTop) {
                    go.transform.SetAsFirstSibling();
                }
            }
            check();
            // The object is activated last, after it has been parented and the list has been
            // trimmed.
            go.SetActive(true);
        }
        return go;
	}

	public List<GameObject> spawnCount(int count, bool attach)
	{
		List<GameObject> result = new List<GameObject>();
		for (int i=0; i<count; i++) {
			result.Add(this.spawn(attach));
		}
		return result;
	} 

	public List<T> spawnCount<T>(int count, bool attach) where T : MonoBehaviour
	{
		List<T> result = new List<T>();
		for (int i=0; i<count; i++) {
			result.Add(this.spawn<T>(attach));
		}
		return result;
	}

	public T spawn<T>(bool attach) where T : MonoBehaviour
	{
		GameObject go = spawn(attach);
		// Returns null when spawn yields nothing or the object lacks a T component.
		if (go) {
			return go.GetComponent<T>();
		}
		return null;
	}
}

/*
 * Plays a flicker effect from a pool of 15 hidden copies of fireSample. Every 0.2–0.4 s, Update
 * starts a coroutine on the next copy in round-robin order. That copy fades in and out while it
 * drifts along a Slerp path, then snaps back to its start and hides again. One copy lives 1/speed,
 * about 1.7–2.5 s. A full pass over 15 copies takes at least 15 × 0.2 = 3 s, so a copy has
 * finished before index returns to it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FireAnim : MonoBehaviour
{
	public GameObject fireSample;

	Transform[] sprites;
	int index;
	float step;
	float repeat;
	int count = 15;

	void Awake()
	{
		sprites = new Transform[count];

		for (int i = 0; i < count; i++)
		{
			Transform sprite = Instantiate<GameObject>(fireSample).transform;
			sprite.parent = transform;
			sprite.localPosition = fireSample.transform.localPosition;
			sprites[i] = sprite;
			sprite.gameObject.SetActive(false);
		}
	}

	void OnDestroy()
	{
		StopAllCoroutines();
	}

	void Update()
	{
		step += Time.deltaTime;

		if (step > repeat)
		{
			step = 0f;
			repeat = Random.Range(0.2f, 0.4f);
			// repeat starts at 0, so the first copy launches on the first frame that has a nonzero
			// deltaTime.
			StartCoroutine(AnimateCloud());
		}
	}

	IEnumerator AnimateCloud()
	{
		Transform t = sprites[index];
		tk2dSprite sprite = t.GetComponent<tk2dSprite>();
		Color c = sprite.color;
		Vector3 pos1 = t.localPosition;
		Vector3 pos2 = pos1 + new Vector3(ALTEVEL.Utils.RandomSignValueBetween(0.25f, 0.45f), Random.Range(0.25f, 0.4f), pos1.z);
		float _step = 0f;
		float speed = Random.Range(0.4f, 0.6f);

		// Advancing before the loop lets the next launch pick a different copy even while this one
		// is still animating.
		index = (index + 1) % count;
		t.gameObject.SetActive(true);

		// Clamp01 makes _step land exactly on 1, so this exact float comparison does end the loop.
		while (_step != 1f)
		{
			_step = Mathf.Clamp01(_step + Time.deltaTime * speed);
			// Alpha is sin(_step·180°): 0 at the start, 1 at the halfway point (_step 0.5), and 0
			// again at the end.
			c.a = Mathf.Sin(_step * 180f * Mathf.Deg2Rad);
			sprite.color = c;
			t.localPosition = Vector3.Slerp(pos1, pos2, _step);
			yield return new WaitForEndOfFrame();
		}

		c.a = 0f;
		sprite.color = c;
		// Restoring pos1 matters because the next run on this copy reads its start from
		// localPosition.
		t.localPosition = pos1;
		t.gameObject.SetActive(false);
	}
}

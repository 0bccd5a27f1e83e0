/*
 * Plays a fog effect from a pool of 6 hidden copies of fogSample. Every 1.5–2 s, Update starts a
 * coroutine on the next copy in round-robin order. That copy rises 0.75–1.75 units with SmoothStep
 * while its alpha goes up and back down as a sine, then returns to its start and hides. At a speed
 * of 0.15–0.25 per second, one copy lasts about 4–6.7 s. A full cycle of 6 launches takes at least
 * 9 s, so copies are not reused while still moving.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ForestFogAnim : MonoBehaviour
{
	public GameObject fogSample;

	Transform[] sprites;
	int index;
	float step;
	float repeat;
	int count = 6;

	void Awake()
	{
		sprites = new Transform[count];

		for (int i = 0; i < count; i++)
		{
			Transform sprite = Instantiate<GameObject>(fogSample).transform;
			sprite.parent = transform;
			sprite.localPosition = fogSample.transform.localPosition;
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
			repeat = Random.Range(1.5f, 2f);
			StartCoroutine(AnimateCloud());
		}
	}

	IEnumerator AnimateCloud()
	{
		Transform t = sprites[index];
		tk2dSprite sprite = t.GetComponent<tk2dSprite>();
		Color c = sprite.color;
		Vector3 iniPos = t.localPosition;
		float v1 = iniPos.y;
		float v2 = v1 + Random.Range(0.75f, 1.75f);
		float _step = 0f;
		float speed = Random.Range(0.15f, 0.25f);

		index = (index + 1) % count;
		t.gameObject.SetActive(true);

		// _step is clamped to exactly 1, which is what ends this loop.
		while (_step != 1f)
		{
			_step = Mathf.Clamp01(_step + Time.deltaTime * speed);
			float y = Mathf.SmoothStep(v1, v2, _step);
			c.a = Mathf.Sin(_step * 180f * Mathf.Deg2Rad);
			sprite.color = c;
			// Only y is animated; x and z keep whatever the copy already had.
			Vector3 pos = t.localPosition;
			pos.y = y;
			t.localPosition = pos;
			yield return new WaitForEndOfFrame();
		}

		c.a = 0f;
		sprite.color = c;
		// Resets to iniPos so the next launch on this copy starts from the same place.
		t.localPosition = iniPos;
		t.gameObject.SetActive(false);
	}
}

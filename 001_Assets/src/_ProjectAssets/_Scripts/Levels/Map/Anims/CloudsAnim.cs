/*
 * Scatters cloud transforms inside a local rectangle and drifts them sideways each frame. Awake
 * fills the array with the sample clouds plus random clones, places each one away from earlier
 * ones, and sets a speed from its height. Update moves each cloud and wraps any that pass the
 * right edge.
 */
using UnityEngine;

public class CloudsAnim : MonoBehaviour
{
	public Transform[] cloudSamples;
	public Rect inBounds;

	Transform[] clouds;
	float[] speedBuyHeight;
	Transform trans;

	[Range(4, 25)]
	public int cloudsCount = 4;
	[Range(-10f, 10f)]
	public float flySpeedMin = 1f;
	[Range(-10f, 10f)]
	public float flySpeedMax = 2f;

	Vector3 shadowStartPos = new Vector3(-3.5f, -2.5f, 0.001f);
	Vector3 shadowEndPos = new Vector3(3.5f, -2.5f, 0.001f);

	void Awake()
	{
		trans = transform;
		clouds = new Transform[cloudsCount];
		System.Array.Copy(cloudSamples, clouds, Mathf.Min(cloudSamples.Length, cloudsCount));

		// Clones fill only the slots after the samples.
		for (int i = cloudSamples.Length; i < cloudsCount; i++)
		{
			Transform cloud = Instantiate<GameObject>(cloudSamples[Random.Range(0, cloudSamples.Length)].gameObject).transform;
			cloud.parent = trans;
			clouds[i] = cloud;
		}

		speedBuyHeight = new float[cloudsCount];

		for (int i = 0; i < cloudsCount; i++)
		{
			clouds[i].localPosition = new Vector3(GenerateCloudPositionAtIndex(true, i), GenerateCloudPositionAtIndex(false, i), -1f);
			// With bounds y 0 and height 10, a cloud at y 5 gives t 0.5, so speeds 1 to 2 yield
			// 1.5.
			speedBuyHeight[i] = Mathf.Lerp(flySpeedMin, flySpeedMax, Mathf.Abs(clouds[i].transform.localPosition.y - inBounds.y) / Mathf.Abs(inBounds.height - inBounds.y));
		}
	}

	void Update()
	{
		for (int i = 0; i < cloudsCount; i++)
		{
			Transform cloud = clouds[i];
			Vector3 pos = cloud.localPosition;

			if (pos.x > inBounds.width + inBounds.x)
			{
				pos.x = inBounds.x;
				// The wrapped cloud keeps its speed from Awake, and its new y is checked only
				// against clouds with lower indices.
				pos.y = GenerateCloudPositionAtIndex(false, i);
			}
			else
			{
				pos.x += Time.deltaTime * speedBuyHeight[i];
			}

			cloud.localPosition = pos;
		}
	}

	float GenerateCloudPositionAtIndex(bool xOrYAxis, int index)
	{
		float value = 0f;

		// After 16 failed tries, the last random value is used anyway.
		for (int attempt = 0; attempt < 16; attempt++)
		{
			value = xOrYAxis ? Random.Range(inBounds.x, inBounds.width + inBounds.x) : Random.Range(inBounds.y, inBounds.height + inBounds.y);

			bool tooClose = false;
			for (int i = 0; i < index; i++)
			{
				if (Mathf.Abs(value - (xOrYAxis ? clouds[i].localPosition.x : clouds[i].localPosition.y)) < (xOrYAxis ? 5 : 3))
				{
					tooClose = true;
					break;
				}
			}

			if (!tooClose)
				break;
		}

		return value;
	}
}

/*
 * Registers each badge in a static list so FindByID returns the first badge with that id, or null.
 * AnimateNumber sets the count and bounces the scale from 1.3 down to 1 over 0.3 seconds.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>A red badge with a count, found by its id.</summary>
public class RedNotifier : MonoBehaviour
{
	static readonly List<RedNotifier> all = new List<RedNotifier>();
	public string id;
	public TMPro.TextMeshPro lb_count;

	public static RedNotifier FindByID(string id)
	{
		return all.Find(r => r.id == id);
	}

	void Awake()
	{
		all.Add(this);
	}

	void OnDestroy()
	{
		all.Remove(this);
	}

	public void AnimateNumber(int count)
	{
		if (lb_count != null) lb_count.text = count.ToString();
		ALTEVEL.Tween.Create(transform, ALTEVEL.TweenParam.Scale, 0.3f).Range(Vector3.one * 1.3f, Vector3.one).LerpMode(ALTEVEL.TweenMode.Bounce).Start();
	}
}

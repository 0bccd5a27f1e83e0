using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>A speech-bubble tooltip found by id: a text with an arrow, placed at anchorPoint under its parent; Tap mode hides it on a tap, and it hides itself after autoDismissTime seconds when that is above 0.</summary>
public class Tooltip : MonoBehaviour
{
	public enum Mode { Info, Tap }
	public enum Pivot { Top, Bottom, Left }

	static readonly List<Tooltip> all = new List<Tooltip>();

	public string id;
	public float width = 300, height = 64, arrowAnchor = 0.5f, scale = 1, autoDismissTime = 5;
	public Pivot pivot = Pivot.Bottom;
	public Vector3 anchorPoint;
	public Action del_OnClick;
	public tk2dUIItem uiItem;
	public TMPro.TextMeshPro label;

	Mode mode;
	float shownAt;

	public string Text
	{
		get { return label.text; }
		set { label.text = value; }
	}

	public static Tooltip FindByID(string id)
	{
		return all.Find(t => t != null && t.id == id);
	}

	/// <summary>A new hidden tooltip with its tap area and its text.</summary>
	public static Tooltip Create()
	{
		var go = new GameObject("Tooltip");
		go.AddComponent<BoxCollider2D>();
		Tooltip tt = go.AddComponent<Tooltip>();
		tt.uiItem = go.AddComponent<tk2dUIItem>();
		var text = new GameObject("text");
		text.transform.parent = go.transform;
		tt.label = text.AddComponent<TMPro.TextMeshPro>();
		tt.uiItem.OnClick += tt.OnClick;
		go.SetActive(false);
		return tt;
	}

	void Awake()
	{
		all.Add(this);
	}

	void OnDestroy()
	{
		all.Remove(this);
	}

	public void Refresh()
	{
		transform.localPosition = anchorPoint;
		transform.localScale = Vector3.one * scale;
	}

	public void Show(Mode mode)
	{
		this.mode = mode;
		shownAt = Time.time;
		gameObject.SetActive(true);
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}

	void OnClick()
	{
		if (del_OnClick != null) del_OnClick();
		if (mode == Mode.Tap) Hide();
	}

	void Update()
	{
		if (autoDismissTime > 0 && Time.time - shownAt >= autoDismissTime) Hide();
	}
}

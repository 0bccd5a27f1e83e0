using System;
using System.Collections.Generic;
using UnityEngine;

public delegate int delItemsCount();
public delegate void delSetItemAtRow(GameObject item, int row);

/// <summary>A recycling list over a tk2dUIScrollableArea: clones of rowSample show the visible rows, filled by del_SetItemAtRow.</summary>
public class AEScrollViewHandler : MonoBehaviour
{
	static readonly List<AEScrollViewHandler> handlers = new List<AEScrollViewHandler>();

	public tk2dUIScrollableArea ScrollView;
	public GameObject rowSample;
	public float itemExtend = 1, rowSpacing = 0;
	float rowSize { get { return itemExtend + rowSpacing; } }
	public bool horizontal;
	public float animTime = 0.25f;
	/// <summary>Loads the rows on its first frame (lists whose owner sets the delegates and never reloads).</summary>
	public bool loadAtStart;

	public delItemsCount del_ItemsCount;
	public delSetItemAtRow del_SetItemAtRow;
	public Action<int> del_MagnetizedAtRow;

	readonly List<GameObject> rows = new List<GameObject>();
	readonly List<int> shownRows = new List<int>();
	int count;
	float shownValue = -1;

	/// <summary>How far the content is scrolled, in the units of rowSize.</summary>
	public float ContentPosition { get { return ScrollView.Value * MaxOffset; } }

	float MaxOffset { get { return Mathf.Max(0, ScrollView.ContentLength - ScrollView.VisibleAreaLength); } }

	public static void ToogleEnabledAll(bool enabled)
	{
		foreach (AEScrollViewHandler h in handlers)
			h.ScrollView.enabled = enabled;
	}

	void Awake()
	{
		handlers.Add(this);
		if (ScrollView == null) ScrollView = GetComponent<tk2dUIScrollableArea>();
		if (rowSample != null) rowSample.SetActive(false);
	}

	void OnDestroy()
	{
		handlers.Remove(this);
	}

	void Update()
	{
		if (loadAtStart) { loadAtStart = false; ReloadData(); }
		if (ScrollView.Value != shownValue) Layout(false);
	}

	public void ReloadData()
	{
		count = del_ItemsCount != null ? del_ItemsCount() : 0;
		ScrollView.ContentLength = count * rowSize;
		Layout(true);
	}

	public void SetScrollPosition(float percent)
	{
		ScrollView.SetScrollPercentWithoutEvent(percent);
		Layout(false);
	}

	public void SetScrollToItem(int row)
	{
		SetScrollPosition(MaxOffset > 0 ? GetMagnetizePositionForRow(row) / MaxOffset : 0);
	}

	public float GetMagnetizePositionForRow(int row)
	{
		return Mathf.Clamp(row * rowSize, 0, MaxOffset);
	}

	public void SetScrollPositionAtRowAnimated(int row)
	{
		row = Mathf.Clamp(row, 0, Mathf.Max(0, count - 1));
		float from = ScrollView.Value, to = MaxOffset > 0 ? GetMagnetizePositionForRow(row) / MaxOffset : 0, time = 0;
		ALTEVEL.TweenEngine.Instance.InvokeDelayed(() =>
		{
			time += Time.deltaTime;
			SetScrollPosition(Mathf.Lerp(from, to, animTime > 0 ? time / animTime : 1));
			if (time < animTime) return true;
			if (del_MagnetizedAtRow != null) del_MagnetizedAtRow(row);
			return false;
		}, 0);
	}

	/// <summary>Places one clone per visible row and fills those whose row changed (all of them when reload).</summary>
	void Layout(bool reload)
	{
		shownValue = ScrollView.Value;
		if (rowSample == null) return;
		float offset = ContentPosition;
		int first = Mathf.Max(0, (int)(offset / rowSize));
		int visible = Mathf.Min(count - first, Mathf.CeilToInt(ScrollView.VisibleAreaLength / rowSize) + 1);
		Vector3 axis = horizontal ? Vector3.right : Vector3.down;
		for (int i = 0; i < Mathf.Max(visible, rows.Count); i++)
		{
			if (i >= visible) { rows[i].SetActive(false); shownRows[i] = -1; continue; }
			if (i >= rows.Count)
			{
				GameObject clone = (GameObject)Instantiate(rowSample);
				clone.SetActive(true);	// wakes at the root, as a clone of an active row would, though the list's parent is off
				clone.transform.parent = rowSample.transform.parent;
				clone.transform.localScale = rowSample.transform.localScale;
				rows.Add(clone);
				shownRows.Add(-1);
			}
			int row = first + i;
			rows[i].transform.localPosition = rowSample.transform.localPosition + axis * (row * rowSize - offset);
			rows[i].SetActive(true);
			if (!reload && shownRows[i] == row) continue;
			shownRows[i] = row;
			if (del_SetItemAtRow != null) del_SetItemAtRow(rows[i], row);
		}
	}
}

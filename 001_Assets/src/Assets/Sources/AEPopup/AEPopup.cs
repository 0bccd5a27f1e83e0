/*
 * Tracks every live popup in a static list and animates each in and out by tweening its scale
 * between zero and the scale it had at Awake. Show and Hide do nothing when the popup is already
 * in that state. Each raises its Will callback at once and its Did callback when the tween ends. A
 * hidden popup is deactivated and its scale restored.
 */
using System.Collections.Generic;
using UnityEngine;
using ALTEVEL;

/// <summary>A popup registered by id: Show/Hide scale it in and out and raise the four callbacks; a tap on voidItem hides it.</summary>
public class AEPopup : MonoBehaviour
{
	public static float timePop = 0.2f;
	static readonly List<AEPopup> popups = new List<AEPopup>();

	public string id;
	public tk2dUIItem voidItem;
	public bool HideableByVoidClick = true;
	public voidEmpty OnWillShow, OnDidShow, OnWillHide, OnDidHide;

	public bool Visible { get; private set; }

	Vector3 normalScale;
	Tween anim;

	public static int PopUpCount { get { return popups.Count; } }

	public static AEPopup GetPopUpByIndex(int index)
	{
		return popups[index];
	}

	public static AEPopup GetPopUpByID(string id)
	{
		// Searches newest first, so with duplicate ids the last one registered wins; returns null
		// when nothing matches.
		for (int i = popups.Count - 1; i >= 0; i--)
			if (popups[i].id == id) return popups[i];
		return null;
	}

	void Awake()
	{
		popups.Add(this);
		normalScale = transform.localScale;
		if (voidItem != null) voidItem.OnClick += OnVoidClick;
	}

	void Start()
	{
		// A popup shown before Start stays active; any other starts hidden.
		if (!Visible) gameObject.SetActive(false);
	}

	void OnDestroy()
	{
		popups.Remove(this);
		if (voidItem != null) voidItem.OnClick -= OnVoidClick;
	}

	void OnVoidClick()
	{
		if (HideableByVoidClick && Visible) Hide();
	}

	public void Show()
	{
		if (Visible) return;
		Visible = true;
		if (OnWillShow != null) OnWillShow();
		gameObject.SetActive(true);
		Animate(Vector3.zero, normalScale, () => { if (OnDidShow != null) OnDidShow(); });
	}

	public void Hide()
	{
		if (!Visible) return;
		Visible = false;
		if (OnWillHide != null) OnWillHide();
		// The tween starts from the current scale, so a Hide during the show tween shrinks from
		// wherever the popup is.
		Animate(transform.localScale, Vector3.zero, () =>
		{
			gameObject.SetActive(false);
			// Restored after deactivating, so the next Show, which starts at zero, tweens back up
			// to the Awake scale.
			transform.localScale = normalScale;
			if (OnDidHide != null) OnDidHide();
		});
	}

	void Animate(Vector3 from, Vector3 to, voidEmpty done)
	{
		// Only one scale tween runs at a time; a new call replaces the running one.
		if (anim != null) anim.Stop();
		anim = Tween.Create(transform, TweenParam.Scale, timePop).Range(from, to).LerpMode(TweenMode.SlowEnd).SetOnFinish(t => { anim = null; done(); }).Start();
	}
}

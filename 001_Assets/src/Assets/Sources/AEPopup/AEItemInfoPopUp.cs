/*
 * Item info popup reached by its buttons through the static self. Its Back action only hides the
 * popup. At Start it adds the sprites from the skills_new resource folder to the loader registered
 * as item_info, so that loader must exist by then.
 */
using UnityEngine;
using ALTEVEL;
using System;
using System.Collections.Generic;
using Saga;
using Saga.Database.Entities;

public class AEItemInfoPopUp : MonoBehaviour
{
	public tk2dTextMesh lb_title;
	public tk2dTextMesh lb_desc;
	public tk2dTextMesh lb_power;
	public tk2dTextMesh lb_vs;
	public tk2dTextMesh lb_duration;
	public SpriteRenderer icon;
	public SpriteRenderer itemIcon;
	public SpriteRenderer itemEffect;
	public SpriteRenderer itemRace;
	public SpriteRenderer itemTarget;
	public SpriteRenderer itemDur;
	public static AEItemInfoPopUp self;
	[HideInInspector]
	public AEPopup popup;
	Transform[] attrs = new Transform[8];
	static readonly float[] attrsSpaceLeft = new float[]{ 0f, 2.5f, 2.0f, 1.75f , 2.0f , 2.25f , 2.0f, 0.75f };

	void Awake ()
	{
		self = this;
		popup = GetComponent<AEPopup> ();
		popup.OnWillShow += OnWillShow;
		popup.OnDidHide += OnDidHide;
	}

	void Start ()
	{
		NonResourceTextureLoader.GetLoaderByID ("item_info").sprites.AddRange (Resources.LoadAll<Sprite> (Utils.FilePath ("data", "ipadhd","skills_new")));
	}

	void OnDestroy ()
	{
		self = null;
		popup.OnWillShow = null;
		popup.OnDidHide = null;
	}

	public void OnClick (AEItemInfoPopUpButton.Action action)
	{
		switch (action) {
		case AEItemInfoPopUpButton.Action.Back:
			popup.Hide ();
			break;
		}
	}

	public void ShowItem ()
	{
	}

	public void Hide ()
	{
		popup.Hide ();
	}

	/// <summary>
	/// Centres the active attribute slots in one row. It sums their widths, starts half that total
	/// left of centre, and places each active slot at the running offset plus its own width. For
	/// example, with only slots 0 and 1 active the length is 2.5 and x starts at -1.25, so slot 0
	/// sits at -1.25 and slot 1 at 1.25. Every attrs entry must be assigned.
	/// </summary>
	void SetAttributesPosition ()
	{
		float length = 0;
		for (int i = 0; i < attrsSpaceLeft.Length; i++) {
			if (attrs [i].gameObject.activeSelf) {
				length += attrsSpaceLeft [i];
			}
		}
		float x = -length * 0.5f;
		for (int i = 0; i < attrs.Length; i++) {
			if (attrs [i].gameObject.activeSelf) {
				Vector3 pos = attrs [i].localPosition;
				pos.x = (x + attrsSpaceLeft [i]);
				attrs [i].localPosition = pos;
				x += attrsSpaceLeft [i];
			}
		}
	}

	void OnWillShow ()
	{
	}

	void OnDidHide ()
	{
	}
}

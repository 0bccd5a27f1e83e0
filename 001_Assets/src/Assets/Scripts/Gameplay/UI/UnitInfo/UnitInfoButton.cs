/*
 * Unit info screen button that forwards its Action to SceneUnitInfo.self on click, so that scene
 * must be alive. It also caches its tk2dUIItem and tracks presses in dragging.
 */
using ALTEVEL;
using System;
using UnityEngine;

public class UnitInfoButton : Button 
{
	public Action action;

	tk2dUIItem item;
	bool dragging;
	tk2dUITouch touch;

	#region Init

	protected override void Awake()
	{
		base.Awake();

		item = GetComponent<tk2dUIItem>();
	}

	#endregion

	protected override void OnDown()
	{
		dragging = true;
	}

	protected override void OnRelease()
	{
		dragging = false;
	}

	protected override void OnClick()
	{
		base.OnClick();

		SceneUnitInfo.self.ButtonClick(action);
	}

	void Update()
	{

	}

	public enum Action
	{
		LeaveScene,
		CloseSkillsPopup,
	}
}

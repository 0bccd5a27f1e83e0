/*
 * Lights a charge beacon by driving the animator's lighten bool from Visible. The setter calls
 * OnVisibleChanged only when the value changes, so assigning the current value, including false at
 * start, leaves the animator untouched.
 */
using UnityEngine;

public class UIChargeBeacon : MonoBehaviour
{

	private bool _visible;

	public Animator animator;

	public bool callCheckSkillCharged = true;

	public bool Visible
	{
		get
		{
			return this._visible;
		}
		set
		{
			if (value != this._visible)
			{
				this._visible = value;
				this.OnVisibleChanged();
			}
		}
	}

	void Start()
	{
	}

	private void OnVisibleChanged()
	{
		animator.SetBool("lighten", _visible);
	}

	void Update()
	{
	}

	public void checkSkill()
	{
	}
}

/*
 * Logging handlers for UI events: button clicks with an integer id, scroll positions and slider
 * values each print what they receive.
 */
using UnityEngine;
using ALTEVEL;

public class NewUIHandler : MonoBehaviour
{

	#region Defs

	public enum Action
	{
		BtAction1,
		BtAction2,
		BtAction3
	}

	#endregion


	void Start()
	{


	}

	/// <summary>
	/// The int passed here need not match the Action enum.
	/// </summary>
	public void ButtonClick(int action)
	{
		Utils.print("click : " + action);
	}

	public void ValChange(Vector2 v)
	{
		Utils.print("scroll val : "+v);
	}

	public void SliderValChange(float val)
	{
		Utils.print("slider val : "+val);
	}

}

/*
 * Holds a time scale setting and the static overrideEvents switch, which PanelPauseMenu sets
 * before opening the leave popup. Its enable and disable handlers test that switch.
 */
using UnityEngine;

public class TimeScaller : MonoBehaviour
{
	public float scaleTo = 0.1f;
	private float savedTimeScale = 1;
	public static bool overrideEvents = false;

	void OnEnable()
	{
		if (!overrideEvents)
		{
		}
	}


	void Update()
	{
	}

	void OnDisable()
	{
		if (!overrideEvents)
		{
		}
	}
}

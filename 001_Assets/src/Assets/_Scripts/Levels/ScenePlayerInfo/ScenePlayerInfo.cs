/*
 * Drives the player-info scene's buttons, reachable from PlayerInfoButton through the static self
 * set in Start; each action either returns to the last level or loads the Achievements level
 * asynchronously.
 */
using UnityEngine;

public class ScenePlayerInfo : IScene
{
	public static ScenePlayerInfo self = null;

	void Start()
	{
		self = this;
	}

	void OnDestroy()
	{
		self = null;
	}

	/**************************************************************************/
	// BUTONS

	public void ButtonClick(PlayerInfoButton.Action action)
	{
		switch (action)
		{
			case PlayerInfoButton.Action.LeaveScene:
				ALTEVEL.Utils.LoadLastLevel();
				break;
			case PlayerInfoButton.Action.Achievements:
				ALTEVEL.Utils.LoadLevelAsync("Achievements", true, null);
				break;
		}
	}
}

/*
 * On click, when the Map chamber is current and no scroll animation runs, scrolls the camera to
 * questButton's centre.
 */
using UnityEngine;
using Saga.Common;

public class MapQuestButtonArrow : ALTEVEL.Button
{

	protected override void OnClick(){
		base.OnClick ();

		if ((Chamber.CurrentChamberID.Equals ("Map")) && !SceneMap.self.scrollCam.isScrollAnimating) {
			SceneMap.self.scrollCam.MovePosition(questButton.CenterPosition, null, 0.5f);
		}
	}

    public MapQuestButton questButton;
}

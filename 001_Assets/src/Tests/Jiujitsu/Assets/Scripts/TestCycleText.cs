/*
 * Every 30th frame shows the frame count as text, e.g. frame 90 shows "+90XP".
 */
using UnityEngine;

public class TestCycleText : MonoBehaviour {

	public AECycleTextMesh text;

	void Update()
	{
		if(Time.frameCount % 30 == 0) text.ShowText("+"+Time.frameCount+"XP");
	}

}

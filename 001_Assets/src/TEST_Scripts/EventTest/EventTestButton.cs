/*
 * On click, plays the Animation component on the object holding EventTest.self.
 */
using UnityEngine;
using ALTEVEL;

public class EventTestButton : Button
{


    protected override void OnClick()
    {
        base.OnClick();

		// Needs an EventTest already awake with an Animation attached.
		EventTest.self.GetComponent<Animation>().Play();
    }

}

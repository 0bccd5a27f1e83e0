/*
 * Draws an IMGUI debug panel whose buttons each start one or more tweens on their own transform.
 * Each tween is built by chaining Create, Range, and optionally LerpMode, Delayed or SetOnFinish,
 * then Start. Ranges begin from the target's current value at the moment of the press. The flag b
 * is shared by two buttons.
 */
using UnityEngine;

using ALTEVEL;

public class AnimTest : MonoBehaviour {

	public Transform transPosition;
	public Transform transRotation;
	public Transform transRotationSmooth;
	public Transform transScale;
	public Transform transSpriteColor;
	public Transform transtk2dSpriteColor;
	public Transform transDelay;
	public Transform transInterpolation;
    public Transform transChainAnims;

	// Use this for initialization
	void Start ()
	{
		// The screen size is read only once, so the layout does not follow later resolution
		// changes.
		x = Screen.width;
		y = Screen.height;
	}

	float x, y;

    bool b = false;

	void OnGUI ()
	{
		// Buttons sit at 2.5% of the width and step down by 7.5% of the height, each 20% wide and
		// 5% tall. On a 1000 by 800 screen the first one is at (25, 40) and is 200 by 40.
		GUI.Box(new Rect(0, 0, x*.25f, y), "Animations");

		if(GUI.Button(new Rect(x*.025f, y*.05f, x*.2f, y*.05f), "position"))
		{
			Tween.Create(transPosition, TweenParam.Position, 1)
				.Range(transPosition.localPosition, (Vector3)Random.onUnitSphere*3)
				.Start();
		}

		if(GUI.Button(new Rect(x*.025f, y*.125f, x*.2f, y*.05f), "rotation"))
		{
            Tween.Create(transRotation, TweenParam.Rotation, 1)
				.Range(transRotation.localEulerAngles, (Vector3)Random.onUnitSphere*360)
				.Start();
		}

        if (GUI.Button(new Rect(x * .025f, y * .2f, x * .2f, y * .05f), "rotation smooth"))
		{
            Tween.Create(transRotationSmooth, TweenParam.Rotation, 1)
				.LerpMode(TweenMode.Smooth)
				.Range(transRotationSmooth.localEulerAngles, (Vector3)Random.onUnitSphere*360)
				.Start();
		}

        if (GUI.Button(new Rect(x * .025f, y * .275f, x * .2f, y * .05f), "scale"))
		{
            Tween.Create(transScale, TweenParam.Scale, 1)
				.Range(transScale.localScale, Vector3.one + (Vector3)Random.onUnitSphere)
				.LerpMode(TweenMode.Bounce)
				.Start();
		}

        if (GUI.Button(new Rect(x * .025f, y * .35f, x * .2f, y * .05f), "sprite color"))
		{
            Tween.Create(transSpriteColor, TweenParam.SpriteRendererColor, 1)
				.Range(transSpriteColor.GetComponent<SpriteRenderer>().color, new Color(Random.value, Random.value, Random.value, Random.value))
				.Start();
		}

        if (GUI.Button(new Rect(x * .025f, y * .425f, x * .2f, y * .05f), "tk2d sprite color"))
		{
			Tween.Create(transtk2dSpriteColor, TweenParam.tk2dSpriteColor, 1)
				.Range(transtk2dSpriteColor.GetComponent<tk2dSprite>().color, new Color(Random.value, Random.value, Random.value, Random.value))
				.Start();
		}

		if(GUI.Button(new Rect(x*.025f, y*.50f, x*.2f, y*.05f), "delayed animation"))
		{
            // The position tween waits one second while the two-second rotation starts at once, so
            // the two overlap during the second second.
            Tween.Create(transDelay, TweenParam.Position, 1)
				.Range(transDelay.localPosition, (Vector3)Random.onUnitSphere*3)
				.Delayed(1)
				.Start();

            Tween.Create(transDelay, TweenParam.Rotation, 2)
				.Range(transDelay.localEulerAngles, (Vector3)Random.onUnitSphere*180)
				.Start();
        }


        if (GUI.Button(new Rect(x * .025f, y * .575f, x * .2f, y * .05f), "custom interpolation"))
        {
            // Moves three units from the current position, alternating between left and right on
            // each press through b.
            Tween.Create(transInterpolation, TweenParam.Position, 3)
                .LerpMode(TweenMode.Bounce)
                .Range(transInterpolation.localPosition, transInterpolation.localPosition + (b ? Vector3.left : Vector3.right)*3)
                .Start();
            b = !b;
        }

        if (GUI.Button(new Rect(x * .025f, y * .65f, x * .2f, y * .05f), "chain anims"))
        {
            Utils.print("first");

            // Each SetOnFinish callback builds the next tween only after the previous one ends, so
            // every step starts from where the last one stopped.
            Tween.Create(transChainAnims, TweenParam.Position, 3)
                .LerpMode(TweenMode.Bounce)
                .Range(transChainAnims.localPosition, (Vector3)Random.onUnitSphere * 3)
                .SetOnFinish((Tween anim) => {

                    Utils.print("second");

                    Tween.Create(transChainAnims, TweenParam.Position, 3)
                        .Range(transChainAnims.localPosition, (Vector3)Random.onUnitSphere * 3)
                        .SetOnFinish((Tween anim1) => {

                            Utils.print("third");

                            Tween.Create(transChainAnims, TweenParam.Position, 3)
                                .LerpMode(TweenMode.Bounce)
                                .Range(transChainAnims.localPosition, (Vector3)Random.onUnitSphere * 3)
                                .Start();

                        }).Start();
                }).Start();
            // This also flips b, which reverses the direction of the next custom interpolation
            // move.
            b = !b;
        }

    }

}

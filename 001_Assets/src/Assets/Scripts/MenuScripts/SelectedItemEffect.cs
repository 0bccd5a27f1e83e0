/*
 * Plays a repeating sweep of two tk2d sprites across the cover renderer's bounds while the
 * component is enabled. Awake measures the bounds once and hides both sprites. OnEnable starts a
 * self-rescheduling sweep through TweenEngine. OnDisable cancels the pending call, stops the four
 * tweens and hides the sprites, and isActive keeps repeated Show or Hide calls from stacking
 * schedules.
 */
using UnityEngine;

using ALTEVEL;

public class SelectedItemEffect : MonoBehaviour
{
	public Renderer cover;
	public tk2dSprite sSmall;
	public tk2dSprite sBig;
	public bool showCover = true;

	public bool activateOnEnable;

	bool isActive;
	boolDel repeat;
	readonly float animTime = 1.75f;
	float repeatMin = 2.25f;
	float repeatMax = 4.0f;

	Vector3 extend;
	Tween t11, t12, t21, t22;
	Vector3 pos1, pos2;
	Vector3 scale1, scale2;

	bool initiated;

	void Awake(){
		init ();
	}
	void OnEnable()
	{
		Show();
	}
	void OnDisable()
	{
		Hide();
	}
	void init(){
		if (initiated)
			return;
		initiated = true;
		extend = cover.bounds.extents;
		sSmall.GetComponent<Renderer>().enabled = false;
		sBig.GetComponent<Renderer>().enabled = false;
		cover.enabled = showCover;

		// Extents (1, 0.5) give a start of (-1, 0.5) and an end of (1, -0.5), both keeping sBig's
		// z. The stretched x scale is the bounds' diagonal times 12.5: a diagonal of about 2.236
		// gives about 27.95.
		pos1 = new Vector3(-extend.x, extend.y, sBig.transform.localPosition.z);
		pos2 = new Vector3(extend.x, -extend.y, sBig.transform.localPosition.z);

		scale1 = new Vector3 (2.0f, 0.5f, 1);
		scale2 = new Vector3 (Vector2.Distance (new Vector2 (-extend.x, -extend.y), new Vector2 (extend.x, extend.y)) * 12.5f, 1, 1);

	}

	void Show()
	{
		if(isActive)
			return;
		isActive = true;

		sSmall.GetComponent<Renderer>().enabled = true;
		sSmall.transform.localPosition = pos1;
		sSmall.scale = scale1;

		sBig.GetComponent<Renderer>().enabled = true;
		sBig.transform.localPosition = pos1;
		sBig.scale = scale1;

		// Each run starts both sweeps, with the small sprite 0.5 s behind the big one and the
		// scale going out and back, then schedules itself again 2.25 to 4 s later; the first run
		// waits 0 to 1 s.
		repeat = delegate
		{
			t11 = Tween.Create(sBig.transform, TweenParam.Position, animTime).Range(pos1, pos2);
			t12 = Tween.Create(sBig.transform, TweenParam.tk2dSpriteScale, animTime).Range(scale1, scale2).WrapMode(TweenWrapMode.PingPongOnce);

			t21 = Tween.Create(sSmall.transform, TweenParam.Position, animTime).Delayed(0.5f).Range(pos1, pos2);
			t22 = Tween.Create(sSmall.transform, TweenParam.tk2dSpriteScale, animTime).Delayed(0.5f).Range(scale1, scale2).WrapMode(TweenWrapMode.PingPongOnce);

			t11.Start(); 
			t12.Start();
			t21.Start(); 
			t22.Start();

			TweenEngine.Instance.InvokeDelayed(repeat, Random.Range(repeatMin, repeatMax));
			return false;
		};
		TweenEngine.Instance.InvokeDelayed(repeat, Random.Range(0f, 1f));
	}

	void Hide()
	{
		if(!isActive)
			return;
		isActive = false;

		sSmall.GetComponent<Renderer>().enabled = false;
		sBig.GetComponent<Renderer>().enabled = false;

		// Removing the scheduled delegate ends the chain; the tweens are stopped separately
		// because one may be mid-sweep.
		if(repeat != null)
		{
			TweenEngine.Instance.RemoveDelayedMethod(repeat);
			repeat = null;
		}
		if(t11 != null)
		{
			t11.Stop();
			t11 = null;
		}
		if(t12 != null)
		{
			t12.Stop();
			t12 = null;
		}
		if(t21 != null)
		{
			t21.Stop();
			t21 = null;
		}
		if(t22 != null)
		{
			t22.Stop();
			t22 = null;
		}
	}
}

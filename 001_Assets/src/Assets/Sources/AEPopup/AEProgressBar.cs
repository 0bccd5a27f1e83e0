/*
 * Keeps a fill value clamped to 0..1 and shows it as the fill's x scale; AnimateProgress lerps
 * from the current value over a given time and raises start and end callbacks.
 */
using UnityEngine;
using ALTEVEL;

/// <summary>A bar filled to Progress (0..1) by scaling its fill along x; AnimateProgress moves it there over time.</summary>
public class AEProgressBar : MonoBehaviour
{
	public Transform fill;
	public voidEmpty del_OnStartAnimProgress, del_OnEndAnimProgress;
	float progress;

	public float Progress
	{
		get { return progress; }
		set
		{
			progress = Mathf.Clamp01(value);
			if (fill != null) fill.localScale = new Vector3(progress, fill.localScale.y, fill.localScale.z);
		}
	}

	public void AnimateProgress(float to, float time)
	{
		float from = progress, elapsed = 0;
		if (del_OnStartAnimProgress != null) del_OnStartAnimProgress();
		TweenEngine.Instance.InvokeDelayed(() =>
		{
			elapsed += Time.deltaTime;
			// Example: going from 0.2 to 0.8 over 1 s gives 0.5 at elapsed 0.5. A time of 0 or
			// less jumps straight to the target and ends on the first call.
			Progress = Mathf.Lerp(from, to, time > 0 ? elapsed / time : 1);
			if (elapsed < time) return true;
			if (del_OnEndAnimProgress != null) del_OnEndAnimProgress();
			return false;
		}, 0);
	}
}

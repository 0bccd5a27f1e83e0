/*
 * One persistent engine that, each frame, advances its Tweens and fires delayed calls against its
 * own clock, which is the running sum of frame deltas.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ALTEVEL
{
	/// <summary>Runs the Tweens and the delayed calls each frame.</summary>
	public class TweenEngine : MonoBehaviour
	{
		class Delayed { public boolDel method; public float at, interval; }

		static TweenEngine instance;
		internal readonly List<Tween> tweens = new List<Tween>();
		readonly List<Delayed> delayed = new List<Delayed>();
		float now;

		public static TweenEngine Instance
		{
			get
			{
				if (instance == null)
				{
					var go = new GameObject("TweenEngine");
					DontDestroyOnLoad(go);
					instance = go.AddComponent<TweenEngine>();
				}
				return instance;
			}
		}

		void Awake()
		{
			if (instance == null) instance = this;
		}

		void OnDestroy()
		{
			if (instance == this) instance = null;
		}

		/// <summary>Calls the method after delay seconds; while it returns true, again every interval seconds.</summary>
		public void InvokeDelayed(boolDel method, float delay, float interval = 0)
		{
			// at is measured on now, so a delay of 2 requested at now 10 fires on the first frame
			// where now reaches 12.
			delayed.Add(new Delayed { method = method, at = now + delay, interval = interval });
		}

		public void InvokeDelayed(voidEmpty method, float delay)
		{
			InvokeDelayed(() => { method(); return false; }, delay);
		}

		public void RemoveDelayedMethod(boolDel method)
		{
			delayed.RemoveAll(d => d.method == method);
		}

		void Update()
		{
			float dt = Time.deltaTime;
			now += dt;
			// Both loops walk snapshots, so a tween or call that another callback removes during
			// this frame is skipped by the Contains check.
			foreach (Tween t in tweens.ToArray())
				if (tweens.Contains(t)) t.Step(dt);
			foreach (Delayed d in delayed.ToArray())
			{
				if (d.at > now || !delayed.Contains(d)) continue;
				// A true return reschedules the call interval seconds after this frame; with an
				// interval of 0 it runs again on the next frame.
				if (d.method()) d.at = now + d.interval;
				else delayed.Remove(d);
			}
		}
	}
}

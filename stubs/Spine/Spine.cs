// Stand-in for the Spine runtime (spine-unity 2.x): SkeletonAnimation with an AnimationState that
// plays named animations on tracks by time (lengths from SkeletonAnimation.Durations) and raises
// Start, End and Complete; it has no event timelines, so Event never fires. Nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

namespace Spine
{
	public class Animation
	{
		public string Name;
		public float Duration;
	}

	public class Event
	{
		public int Int;
		public float Float;
		public string String;
	}

	public class TrackEntry
	{
		public Animation Animation;
		public bool Loop;
		public float Time, Delay;
		public float EndTime { get { return Animation.Duration; } }
		internal TrackEntry next;
	}

	public class AnimationState
	{
		public delegate void StartEndDelegate(AnimationState state, int trackIndex);
		public delegate void EventDelegate(AnimationState state, int trackIndex, Event e);
		public delegate void CompleteDelegate(AnimationState state, int trackIndex, int loopCount);
		public event StartEndDelegate Start, End;
		public event EventDelegate Event;
		public event CompleteDelegate Complete;
		readonly List<TrackEntry> tracks = new List<TrackEntry>();
		internal System.Func<string, float> duration = n => 1f;

		public TrackEntry GetCurrent(int track) { return track < tracks.Count ? tracks[track] : null; }

		TrackEntry Entry(string name, bool loop, float delay)
		{
			return new TrackEntry { Animation = new Animation { Name = name, Duration = duration(name) }, Loop = loop, Delay = delay };
		}

		void Set(int track, TrackEntry e)
		{
			while (tracks.Count <= track) tracks.Add(null);
			if (tracks[track] != null && End != null) End(this, track);
			tracks[track] = e;
			if (e != null && Start != null) Start(this, track);
		}

		public TrackEntry SetAnimation(int track, string name, bool loop)
		{
			var e = Entry(name, loop, 0);
			Set(track, e);
			return e;
		}

		public TrackEntry AddAnimation(int track, string name, bool loop, float delay)
		{
			var last = GetCurrent(track);
			if (last == null) return SetAnimation(track, name, loop);
			while (last.next != null) last = last.next;
			return last.next = Entry(name, loop, delay);
		}

		public void ClearTrack(int track) { if (track < tracks.Count) Set(track, null); }

		public void Update(float delta)
		{
			for (int i = 0; i < tracks.Count; i++)
			{
				var e = tracks[i];
				if (e == null) continue;
				float before = e.Time, d = e.Animation.Duration;
				e.Time += delta;
				if (d > 0 && (int)(e.Time / d) > (int)(before / d) && (e.Loop || before < d) && Complete != null) Complete(this, i, (int)(e.Time / d));
				if (e.next != null && e.Time >= d + e.next.Delay) Set(i, e.next);
			}
		}
	}

	public class Skeleton
	{
		public float r = 1, g = 1, b = 1, a = 1;
	}
}

/// <summary>Stand-in for spine-unity's SkeletonAnimation: the state advances each Update.</summary>
public class SkeletonAnimation : MonoBehaviour
{
	/// <summary>Animation lengths in seconds by name (1 s when not given).</summary>
	public Dictionary<string, float> Durations = new Dictionary<string, float>();
	public bool loop;
	PerInstance<Spine.Skeleton> sk;
	PerInstance<Spine.AnimationState> st;
	public Spine.Skeleton skeleton { get { return sk.Get(this); } }
	string current;

	public Spine.AnimationState state
	{
		get
		{
			var s = st.Get(this);
			s.duration = n => { float d; return Durations.TryGetValue(n, out d) ? d : 1f; };
			return s;
		}
	}

	/// <summary>Setting it plays that animation on track 0 (with loop); empty clears the track.</summary>
	public string AnimationName
	{
		get { return current; }
		set
		{
			if (value == current) return;
			current = value;
			if (string.IsNullOrEmpty(value)) state.ClearTrack(0); else state.SetAnimation(0, value, loop);
		}
	}

	public void Update() { Update(Time.deltaTime); }
	public void Update(float delta) { state.Update(delta); }
}

// Stand-in for UnityEngine audio and animation components: they keep the clip and the state
// the code reads back; a clip "plays" for its length. Nothing is heard or moved.
using System.Collections.Generic;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1, pitch = 1;
		public bool loop, playOnAwake = true;
		bool playing;
		float started;
		public bool isPlaying { get { return playing && clip != null && (loop || Time.time - started < clip.length / Mathf.Max(pitch, 0.01f)); } }
		public void Play() { playing = true; started = Time.time; }
		public void Stop() { playing = false; }
	}

	public class Animation : Behaviour
	{
		public bool isPlaying { get; private set; }
		public bool Play() { isPlaying = true; return true; }
	}

	public class Animator : Behaviour
	{
		public void SetBool(string name, bool v) { }
		public void SetInteger(string name, int v) { }
		/// <summary>The controller's clip events: a trigger's clip calls the named method of the object's scripts on the next frame.</summary>
		public readonly Dictionary<string, string> clipEvents = new Dictionary<string, string>();
		public void SetTrigger(string name)
		{
			string method;
			if (!clipEvents.TryGetValue(name, out method)) return;
			System.Action fire = null;
			fire = () => { Host.BeforeFrame -= fire; if (this != null) gameObject.SendMessage(method, null, SendMessageOptions.DontRequireReceiver); };
			Host.BeforeFrame += fire;
		}
	}
}

namespace UnityEngine.Audio
{
	public class AudioMixer : Object
	{
		readonly Dictionary<string, float> values = new Dictionary<string, float>();
		public bool SetFloat(string name, float value) { values[name] = value; return true; }
		public bool GetFloat(string name, out float value) { return values.TryGetValue(name, out value); }
	}

	public class AudioMixerSnapshot : Object
	{
		public AudioMixer audioMixer;
		public void TransitionTo(float timeToReach) { }
	}
}

using UnityEngine;
using UnityEngine.Audio;

// The background music prefab that BackgroundMusic.CheckLoaded loads: two sources it swaps, its mixer and snapshots.
public static partial class SceneBuilder
{
	static void Register_Music()
	{
		var go = new GameObject("_BackgroundMusic");
		go.SetActive(false);
		var music = go.AddComponent<BackgroundMusic>();
		music.audioSources = new[] { Child<AudioSource>(go, "source0"), Child<AudioSource>(go, "source1") };
		music.animator = go.AddComponent<Animator>();
		music.audioClips = new AudioClip[0];
		music.mainMixer = new AudioMixer { name = "main" };
		music.snapshotDefault = new AudioMixerSnapshot { name = "default", audioMixer = music.mainMixer };
		music.snapshotPaused = new AudioMixerSnapshot { name = "paused", audioMixer = music.mainMixer };
		music.snapshotLoading = new AudioMixerSnapshot { name = "loading", audioMixer = music.mainMixer };
		Resources.Register("_BackgroundMusic", go);
		go.SetActive(true);
	}
}

/*
 * Plays menu music by index on one dedicated AudioSource, and effects by clip name on a pool of
 * extra sources that grows only when every source is busy. The Instance getter creates a
 * persistent object when none exists. Both play calls obey the player's music and effects
 * switches.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>Plays the menu music by index and the sound effects by name (clips set on the object), as the player's settings allow.</summary>
public class AESoundManager : MonoBehaviour
{
	static AESoundManager instance;
	public AudioClip[] musicClips = new AudioClip[0];
	public AudioClip[] sfxClips = new AudioClip[0];

	AudioSource music;
	readonly List<AudioSource> sfx = new List<AudioSource>();

	public static AESoundManager Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new GameObject("AESoundManager").AddComponent<AESoundManager>();
				DontDestroyOnLoad(instance.gameObject);
			}
			return instance;
		}
	}

	void Awake()
	{
		instance = this;
		music = gameObject.AddComponent<AudioSource>();
		music.playOnAwake = false;
	}

	public void PlayMusic(int index, bool loop)
	{
		if (index < 0 || index >= musicClips.Length) return;
		// Asking for the clip that is already playing does nothing, so the track does not restart.
		if (music.clip == musicClips[index] && music.isPlaying) return;
		music.clip = musicClips[index];
		music.loop = loop;
		// With music off, the clip and loop setting are still stored, but nothing starts playing.
		if (PlayerInfo.sharedInstance.settings.musicOn) music.Play();
	}

	public void PlaySFX(string name, bool loop = false, float delay = 0)
	{
		AudioClip clip = System.Array.Find(sfxClips, c => c != null && c.name == name);
		if (clip == null || !PlayerInfo.sharedInstance.settings.sfxOn) return;
		AudioSource src = sfx.Find(s => !s.isPlaying);
		if (src == null)
		{
			src = gameObject.AddComponent<AudioSource>();
			src.playOnAwake = false;
			sfx.Add(src);
		}
		src.clip = clip;
		src.loop = loop;
		if (delay > 0) ALTEVEL.TweenEngine.Instance.InvokeDelayed(() => { src.Play(); return false; }, delay);
		else src.Play();
	}
}

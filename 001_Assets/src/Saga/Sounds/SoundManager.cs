/*
 * Keeps one persistent SoundManager: the music layer plus a MusicSoundLayer for each SoundLayers
 * id, built in Awake, with clips registered and played per layer through Layers.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>The music layer and the sound effect layers (one MusicSoundLayer per SoundLayers id), kept across scenes.</summary>
public class SoundManager : MonoBehaviour
{
	public class Layers
	{
		public List<MusicSoundLayer> list = new List<MusicSoundLayer>();

		public MusicSoundLayer get(SoundLayers id)
		{
			// Null when no layer has this id.
			return list.Find(l => l.LayerId == id);
		}

		public void registerSound(SoundLayers id, AudioClip clip)
		{
			if (clip != null) get(id).add(clip);
		}

		public MusicPlayInfo playSound(SoundLayers id, string name, float volume = 1)
		{
			MusicSoundLayer layer = get(id);
			// A null name, or a clip not registered on the layer, plays nothing and returns null.
			if (name == null || layer.find(name) == null) return null;
			MusicPlayInfo info = layer.create(name);
			if (info != null) info.GetComponent<AudioSource>().volume = volume;
			return info;
		}
	}

	static SoundManager instance;
	public MusicSoundLayer music;
	public Layers sfx = new Layers();

	public static SoundManager sharedManager
	{
		get
		{
			if (instance == null)
			{
				// AddComponent runs Awake at once, so the layers exist before the new instance is
				// returned.
				instance = new GameObject("SoundManager").AddComponent<SoundManager>();
				DontDestroyOnLoad(instance.gameObject);
			}
			return instance;
		}
	}

	void Awake()
	{
		instance = this;
		if (music == null) music = AddLayer("Music");
		// Layers already in sfx are not made again.
		foreach (SoundLayers id in System.Enum.GetValues(typeof(SoundLayers)))
			if (sfx.get(id) == null)
			{
				MusicSoundLayer layer = AddLayer(id.ToString());
				layer.LayerId = id;
				layer.maxCount = 4;
				sfx.list.Add(layer);
			}
	}

	MusicSoundLayer AddLayer(string name)
	{
		MusicSoundLayer layer = new GameObject(name).AddComponent<MusicSoundLayer>();
		layer.transform.parent = transform;
		return layer;
	}
}

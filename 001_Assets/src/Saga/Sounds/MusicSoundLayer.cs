/*
 * Sound layer that plays named music clips through pooled MusicPlayInfo objects. The pool maps
 * each clip name to a MusicSourceList. create reuses a player whose AudioSource is not playing;
 * otherwise it builds a new child GameObject for the clip while that name has fewer than maxCount
 * players, and then starts it. Volume, pitch, pause and resume are forwarded to every list in the
 * pool.
 */
using UnityEngine;
using System.Linq;
using System;


public class MusicSoundLayer : DbContainer<AudioClip>
{
	public SoundLayers LayerId;
	/// <summary>
	/// The limit applies per clip name, not to the layer as a whole. With the default of 1,
	/// creating a name whose player is still playing logs a warning and returns null.
	/// </summary>
	public int maxCount = 1;
	public float volume = 1;

	protected MusicSourceCache pool = new MusicSourceCache();

	public MusicSoundLayer() {
	}

	/// <summary>
	/// Returns null when find has no clip with that name. The new object is a child of the layer
	/// with a non-looping AudioSource. setClip runs after AddComponent, so the fade timeline
	/// matches the clip.
	/// </summary>
	protected MusicPlayInfo createANewInstance(string aName)
	{
		AudioClip clip = this.find(aName);

		if (clip != null) {
			GameObject newNameSound = new GameObject();
			newNameSound.transform.parent = this.transform;
			newNameSound.name = aName;
			
			AudioSource theAS = newNameSound.AddComponent<AudioSource>();
			theAS.playOnAwake = false;
			theAS.loop = false;

			MusicPlayInfo musicPlayer = newNameSound.AddComponent<MusicPlayInfo>();
			musicPlayer.setClip(clip);
			
			return musicPlayer;
		}

		return null;
	}

	protected MusicSourceList listWithName(string aName)
	{
		MusicSourceList returnValue = null;
		
		if (aName != null)
		{
			if (!pool.ContainsKey(aName))
			{
				returnValue = new MusicSourceList(aName);
				pool.Add(aName, returnValue);
			}
			else returnValue = pool[aName];
		}
		else {
			Debug.LogWarning("Trying to look for a null sound!");
		}
		
		return returnValue;
	}

	protected MusicPlayInfo objectFromListWithName(MusicSourceList list, string aName)
	{
		MusicPlayInfo go = list.FirstInactiveGameObjectOrNull;
		
		if (go == null)
		{
			if (list.Count < maxCount) {
				//Instanciate new AudioSource
				go = createANewInstance(aName);

				if (go != null) {
					list.Add(go);

					return go;
				}
				else {
					Debug.LogWarning("Couldn't create music: '" + aName + "'! No such sound exists!");
					return null;
				}
			}
			else {
				Debug.LogWarning("Pool '" + aName + "' isFull with active gameObjects!");
				return null;
			}
		}

		return go;
	}

    public MusicPlayInfo create(string aName)
    {
		MusicSourceList list = listWithName(aName);
        
        if (list != null)
        {
			MusicPlayInfo go = objectFromListWithName(list, aName);
			
			if (go != null) {
                go.play();
			}
			
			return go;
		}
		
		return null;
	}

	/// <summary>
	/// Sets AudioSource volume directly, but while a MusicPlayInfo is playing, its Update
	/// recomputes volume each frame from the SoundManager music volume.
	/// </summary>
	public void setVolume(float volume)
	{
        foreach (MusicSourceList list in pool.Values)
        {
			list.setVolume(volume);
		}
	}

	public void setPitch(float pitch)
	{
        foreach (MusicSourceList list in pool.Values)
        {
			list.setPitch(pitch);
		}
	}
	
	/// <summary>
	/// Replacing the pool drops every name list, so later create calls build new players.
	/// </summary>
	public void reset()
	{
		this.removeAllObjects();
		this.pool = new MusicSourceCache();
	}

	public void pause()
	{
        foreach (MusicSourceList list in pool.Values)
        {
			list.pause();
		}
	}

	public void resume()
	{
        foreach (MusicSourceList list in pool.Values)
        {
			list.resume();
		}
	}
}

/*
 * Containers for the music pool. MusicSourceCache maps clip names to a MusicSourceList. Each list
 * holds the MusicPlayInfo players made for one name, offers lookups for a free player, and
 * forwards volume, pitch, pause and resume to every entry.
 */
using UnityEngine;
using System.Collections.Generic;

public class MusicSourceCache : Dictionary<string, MusicSourceList>
{
}

public class MusicSourceList : List<MusicPlayInfo>
{
    public string listName;
    public float lastTimeMark = 0;

    public MusicSourceList(string aName)
    {
        this.listName = aName;
    }

    /// <summary>
    /// A free player is one whose AudioSource is not playing. Destroyed entries compare equal to
    /// null under Unity's equality, so they are logged and skipped. Null is returned when no player
    /// is free.
    /// </summary>
    public MusicPlayInfo FirstInactiveGameObjectOrNull {
        get {
            foreach (MusicPlayInfo go in this)
            {
                if (go == null)
                {
                    Debug.LogError("An object of type: " + this.listName + " was somewhat removed!");
                }
                else if (go.GetComponent<AudioSource>().isPlaying == false)
                    return go;
            }
            
            return null;
        }
    }

    /// <summary>
    /// Runs the same search but falls back to First when none is free; First returns null only for
    /// an empty list.
    /// </summary>
    public MusicPlayInfo FirstInactiveGameObjectOrAny
    {
        get
        {
            foreach (MusicPlayInfo go in this)
            {
				if (go == null) {
                    Debug.LogError("An object of type: " + this.listName + " was somewhat removed!");
                }
                else if (go.GetComponent<AudioSource>().isPlaying == false)
                    return go;
            }

            MusicPlayInfo go2 = this.First;

            return go2;
        }
    }

    public MusicPlayInfo First {
        get {
            if (Count > 0)
                return this[0];
            
            return null;
        }
    }

	public void setVolume(float volume)
	{
		foreach (MusicPlayInfo go in this)
		{
			go.GetComponent<AudioSource>().volume = volume;
		}
	}
	
	public void setPitch(float pitch)
	{
		foreach (MusicPlayInfo go in this)
		{
			go.GetComponent<AudioSource>().pitch = pitch;
		}
	}

	/// <summary>
	/// Forwards to MusicPlayInfo.pause, which fades each player out rather than halting its
	/// AudioSource.
	/// </summary>
	public void pause()
	{
		foreach (MusicPlayInfo go in this)
		{
            go.pause();
		}
	}

	public void resume()
	{
		foreach (MusicPlayInfo go in this)
		{
            go.resume();
		}
	}
}

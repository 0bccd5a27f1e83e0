/*
 * Plays clips on one AudioSource with a volume fade-in and fade-out, and after a wait starts a
 * randomly chosen clip from its list. setClip lays out the timeline for the current clip. Update
 * advances that timeline on unscaled time and scales volume against the SoundManager music volume.
 * stop and pause skip ahead to the fade-out so tracks end softly instead of cutting off.
 */
using UnityEngine;
using System.Collections.Generic;


[RequireComponent (typeof(AudioSource))]
public class MusicPlayInfo : MonoBehaviour {

    [HideInInspector]
    public float playTimeTotal;

    private float waitTimeElapsed;
    private float playTimeElapsed;
    private float fadeTimeStartBegin;
    private float fadeTimeStartEnd;
    private float fadeTimeFinishBegin;
    private float fadeTimeFinishEnd;
    public float fadeDeltaTime = 1f;
    public float waitTimeTotal = 1f;
    public List<AudioClip> clips;
	public bool playOnAwake = false;
    private bool audioisPlaying = false;

    private bool isPaused = false;

    private AudioClip getRandomClip()
    {
        return clips[UnityEngine.Random.Range(0, clips.Count)];
    }

    /// <summary>
    /// Fade-in covers the first fadeDeltaTime seconds and fade-out the last fadeDeltaTime seconds:
    /// a 10 s clip with fadeDeltaTime 1 fades in until 1 s and out from 9 s to 10 s. A null clip
    /// list is created holding this clip, so the random pick in Update has something to choose.
    /// </summary>
    public void setClip(AudioClip clip)
    {
        this.GetComponent<AudioSource>().clip = clip;
        waitTimeElapsed = 0;

        playTimeTotal = clip.length;
        playTimeElapsed = 0;


        fadeTimeStartBegin = 0;
        fadeTimeStartEnd = fadeTimeStartBegin + fadeDeltaTime;

        fadeTimeFinishEnd = playTimeTotal;
        fadeTimeFinishBegin = fadeTimeFinishEnd - fadeDeltaTime;

        if (clips == null)
        {
            this.clips = new List<AudioClip>();
            this.clips.Add(clip);
        }
    }

    public void addClip(AudioClip clip)
    {
        clips.Add(clip);
    }
	
	// Use this for initialization
	void Awake () 
    {
		// Without playOnAwake the player starts paused, so Update neither plays nor counts down
		// the wait until play or resume is called.
		if (this.playOnAwake) {
			this.play();
		} else {
			audioisPlaying = false;
			isPaused = true;
		}
	}

    public void play()
    {
        GetComponent<AudioSource>().Play();
        audioisPlaying = true;
        isPaused = false;

    }

    /// <summary>
    /// Does not stop the AudioSource. It jumps elapsed time to the fade-out start so volume ramps
    /// down over fadeDeltaTime, and isPaused keeps Update from starting another clip afterwards.
    /// </summary>
    public void stop()
    {
        if (audioisPlaying )
        {
            if (playTimeElapsed < fadeTimeFinishBegin) {
                playTimeElapsed = fadeTimeFinishBegin;
            }
        }
        isPaused = true;
    }

    public void pause()
    {
        isPaused = true;
        stop();
    }

    public void resume()
    {
        isPaused = false;
    }
	
	// Update is called once per frame
	void Update () 
    {
        if (audioisPlaying)
        {
            // Unscaled time keeps fades running regardless of Time.timeScale.
            playTimeElapsed += Time.unscaledDeltaTime;

            if (playTimeElapsed <= fadeTimeStartEnd)
            {
                GetComponent<AudioSource>().volume = SoundManager.sharedManager.music.volume*Mathf.Clamp01(playTimeElapsed / fadeDeltaTime);
            }
            else if (playTimeElapsed > fadeTimeStartEnd && playTimeElapsed < fadeTimeFinishBegin)
            {
                GetComponent<AudioSource>().volume = SoundManager.sharedManager.music.volume;
            }
            else if (playTimeElapsed >= fadeTimeFinishBegin && playTimeElapsed <= fadeTimeFinishEnd)
            {
                // At 9.5 s in the 10 s example this gives half the music volume, reaching 0 at 10
                // s.
                GetComponent<AudioSource>().volume = SoundManager.sharedManager.music.volume * (1f - Mathf.Clamp01((playTimeElapsed - fadeTimeFinishBegin) / fadeDeltaTime));
            }
            else
            {
                // Past the clip's end the player goes idle; if not paused, the next frames count
                // waitTimeTotal before a new random clip starts.
                audioisPlaying = false;
                return;
            }
        }
        else if (!isPaused)
        {
            waitTimeElapsed += Time.unscaledDeltaTime;

            if (waitTimeElapsed >= waitTimeTotal)
            {
                setClip(getRandomClip());
                play();
            }
        }



	}
}

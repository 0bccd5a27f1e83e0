/*
 * Keeps one persistent background-music object, reached through the static Current, and plays
 * tracks on two alternating AudioSources. Static entry points first call CheckLoaded, which
 * instantiates the _BackgroundMusic resource when Current is null, then forward to the instance.
 * Play picks a clip and swaps sources; the other calls set mixer volumes or move to a mixer
 * snapshot.
 */
using UnityEngine;
using UnityEngine.Audio;

public class BackgroundMusic : MonoBehaviour {
    public AudioSource[] audioSources;
    public int playingAudioSourceIndex = 0;
    [HideInInspector]
    public AudioClip nextClip = null;

    public Animator animator;
    public AudioClip[] audioClips;

    public AudioMixer mainMixer;

    public AudioMixerSnapshot snapshotDefault;
    public AudioMixerSnapshot snapshotPaused;
    public AudioMixerSnapshot snapshotLoading;

    public float transitionTime = 0.5f;

    public static BackgroundMusic Current;

    // the game states of setGameState that other panels ask for
    public enum STATE
    {
        OTHERS_UNPAUSE = 0,
        OTHERS_PAUSE = 1
    }


    private int oldState = 0;
    /// <summary>
    /// Starts at -100, which matches no index, so the first Play always swaps.
    /// </summary>
    private int oldIndex = -100;
	// Use this for initialization
	void Awake () {
        // Set before EnableMusic and EnableSfx below, so their CheckLoaded calls find this
        // instance and create no second copy.
        Current = this;

        GameObject.DontDestroyOnLoad(this.gameObject);
        PlayerInfo.sharedInstance.Load();

        EnableMusic(PlayerInfo.sharedInstance.settings.musicOn);
        EnableSfx(PlayerInfo.sharedInstance.settings.sfxOn);
    }

    private void setGameState(int state)
    {
        // State 2 (loading) has no STATE member and fades over transitionTime; paused and every
        // other value fade over one second.
        if(state == 2) {
            snapshotLoading.TransitionTo(transitionTime);
        } else if(state == 1) {
            snapshotPaused.TransitionTo(1);
        } else {
            snapshotDefault.TransitionTo(1);
        }
    }
        
    private void play(int index, AudioClip clip)
    {
        // Repeats of the current index are ignored, except index -2 with a clip different from
        // nextClip. Example: Play(3) twice swaps once.
        if(index != oldIndex || (index == -2 && clip != nextClip)) {
            oldIndex = index;

            if(index == -2) {
                setNextClip(clip);
            } else if(index == -1) {
                setNextClip(null);
            } else {
                setNextClip(audioClips[index]);
            }

            swap ();
        }
    }

    private void setNextClip(AudioClip clip)
    {
        this.nextClip = clip;
    }

    private void swap()
    {
        // Toggles between 0 and 1, so the new clip goes on the source that was not just in use.
        if(playingAudioSourceIndex == 0) {
            playingAudioSourceIndex = 1;
        } else {
            playingAudioSourceIndex = 0;
        }

        animator.SetInteger("index", playingAudioSourceIndex);
        audioSources[playingAudioSourceIndex].clip = nextClip;
        if(!audioSources[playingAudioSourceIndex].isPlaying) {
            audioSources[playingAudioSourceIndex].Play();
        }
    }

    public static void CheckLoaded()
    {
        if(Current == null) {
            GameObject go = Resources.Load<GameObject>("_BackgroundMusic");
			GameObject.Instantiate(go, Vector3.zero, Quaternion.identity); 
        }
    }

    public static void Play(int index, AudioClip clip = null)
    {
        CheckLoaded();
        Current.play(index, clip);
    }

    public static void EnableMusic(bool value)
    {
        CheckLoaded();
        // 0 dB leaves the group at full volume; -80 dB mutes it.
        Current.mainMixer.SetFloat("musicVol", value ? 0 : -80);
    }

    public static void EnableSfx(bool value)
    {
        CheckLoaded();
        Current.mainMixer.SetFloat("sfxVol", value ? 0 : -80);
    }

    public static void SetState(STATE state)
    {
        SetState((int)state);
    }

    public static void SetState(int index)
    {
        CheckLoaded();
        Current.setGameState(index);
    }
}

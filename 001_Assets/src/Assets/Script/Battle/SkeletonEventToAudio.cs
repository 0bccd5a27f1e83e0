/*
 * Plays an AudioSource when the Spine skeleton on the same object fires an event whose Int, and
 * optionally Float, match the configured values. The handler is attached to the animation state on
 * enable and detached on disable. If the state does not exist yet on enable, a single retry runs
 * 0.01 seconds later, and nothing retries after that.
 */
using Spine;
using UnityEngine;

[RequireComponent(typeof(SkeletonAnimation))]
public class SkeletonEventToAudio : MonoBehaviour {
    public int eventInt = 0;
    public float eventFloat;
    public AudioSource audioSource;
    SkeletonAnimation skeletonAnimation;

    void OnEnable () {
        skeletonAnimation = GetComponent<SkeletonAnimation>();
        if (skeletonAnimation && skeletonAnimation.state != null) {
            skeletonAnimation.state.Event += OnSkeletonAnimationEvent;
        } else {
            Invoke("checkState", 0.01f);
        }
    }

	void checkState()
	{
		if (skeletonAnimation && skeletonAnimation.state != null) {
            skeletonAnimation.state.Event += OnSkeletonAnimationEvent;
		}
	}

	void OnSkeletonAnimationEvent(Spine.AnimationState state, int trackIndex, Spine.Event e) 
	{
		if (e.Int == eventInt) {
            // An eventFloat of -1 turns the Float check off, so any event matching eventInt plays
            // the clip.
            if (eventFloat != -1) {
    			if (e.Float == eventFloat) {
    				play();
    			}
            } else {
                play();
            }
		}
	}

	void play()
	{
        Debug.LogErrorFormat("Playing clip: {0}", audioSource.clip.name);
		audioSource.Play();
	}

    void OnDisable()
    {
        if (skeletonAnimation && skeletonAnimation.state != null) {
            skeletonAnimation.state.Event -= OnSkeletonAnimationEvent;
        }
    }
}

/*
 * Plays the attached audio source when a Spine animation track ends and stops it when a track
 * starts. Start caches the SkeletonAnimation, and checkState subscribes to its state events,
 * retrying every 0.01 seconds until that state exists. OnEnable subscribes again, while OnDisable
 * unsubscribes and cancels any pending retry.
 */
using UnityEngine;

[RequireComponent(typeof(SkeletonAnimation))]
public class SkeletonAudioLoop : MonoBehaviour {
	public AudioSource audioSource;
    SkeletonAnimation skeletonAnimation;

	void Start () {
		skeletonAnimation = GetComponent<SkeletonAnimation>();

        checkState();
    }

    void State_End(Spine.AnimationState state, int trackIndex)
    {
        play();
    }

    void State_Start(Spine.AnimationState state, int trackIndex)
    {
        stop();
    }

	void checkState()
	{
		if (skeletonAnimation && skeletonAnimation.state != null) {
            skeletonAnimation.state.Start += State_Start;
            skeletonAnimation.state.End += State_End;
            CancelInvoke("checkState");
		} else {
			Invoke("checkState", 0.01f);
		}
	}

	void play()
	{
        Debug.LogErrorFormat("Playing clip: {0}", audioSource.clip.name);
		audioSource.Play();
	}

    void stop()
    {
        Debug.LogErrorFormat("Stopping clip: {0}", audioSource.clip.name);
        audioSource.Stop();
    }

    void OnEnable()
    {
        // On the first enable, OnEnable runs before Start has cached the component, so it is
        // skipped here and Start handles the first subscription.
        if (skeletonAnimation) {
            checkState();
        }
    }

    void OnDisable()
    {
        if (skeletonAnimation && skeletonAnimation.state != null) {
            skeletonAnimation.state.Start -= State_Start;
            skeletonAnimation.state.End -= State_End;
            CancelInvoke("checkState");
        } 
    }
}

using UnityEngine;
using System;
using System.Collections.Generic;

// The root component of every scene. Subclasses keep Awake/Start/OnDestroy for themselves, so the
// scene's own life runs from OnEnable/Update/OnDisable: init() on the first frame, initDelayed() on
// the next, update() every frame. The current scene runs the request callbacks queued for the main thread.
public class IScene : MonoBehaviour
{
	/// <summary>
	/// Set by whichever scene was enabled last, and cleared only by that same scene's OnDisable.
	/// </summary>
	public static IScene CurrentScene = null;

	/// <summary>
	/// Callbacks paired with their request. Only the current scene's Update runs them.
	/// </summary>
	public static Queue<KeyValuePair<Action<SagaRequest>, SagaRequest>> ExecuteOnMainThread = new Queue<KeyValuePair<Action<SagaRequest>, SagaRequest>>();

	public SceneLoadType loadType;
	public SceneLoadShowType loadShowEnd;

	[HideInInspector] public string sceneNameForAsyncLoad;
	[HideInInspector] public bool _isChangingSceneToNextAndWaitingFadeEnd = false;

	int initStep = 0;

	void OnEnable()
	{
		CurrentScene = this;
	}

	void OnDisable()
	{
		// dealloc runs only if this scene is still the current one when it is disabled.
		if(CurrentScene == this) {
			CurrentScene = null;
			dealloc();
		}
	}

	void OnApplicationPause(bool pause)
	{
		onPause(pause);
	}

	void Update()
	{
		if(CurrentScene == this) {
			// n caps the run to the calls queued when the frame starts. Calls queued while
			// draining wait for the next frame.
			for(int n = ExecuteOnMainThread.Count; n > 0 && ExecuteOnMainThread.Count > 0; n--) {
				var call = ExecuteOnMainThread.Dequeue();
				call.Key(call.Value);
			}
		}

		// init runs on the first Update and initDelayed on the second. update() also runs on both
		// of those frames, after them.
		if(initStep == 0) {
			initStep = 1;
			init();
		}
		else if(initStep == 1) {
			initStep = 2;
			initDelayed();
		}

		update();
	}

	public virtual void init() { }

	public virtual void initDelayed() { }

	public virtual void update() { }

	public virtual void dealloc() { }

	public virtual void onPause(bool pause) { }

	public void setReady()
	{
		if(UILoadPanel.IsVisible)
			UILoadPanel.Hide();
	}

	public virtual void OnLoaderVisibilityChanged(bool value) { }

	public virtual void OnLoadScreenFadeStart() { }

	public virtual void OnLoadScreenFadeEnd()
	{
		// changeSceneAsync sets this flag when it waits for the load panel's fade. The saved
		// change is resumed once and the flag is cleared.
		if(_isChangingSceneToNextAndWaitingFadeEnd) {
			_isChangingSceneToNextAndWaitingFadeEnd = false;
			SceneManager.sharedManager.resumeSavedChangeSceneAsync();
		}
	}
}

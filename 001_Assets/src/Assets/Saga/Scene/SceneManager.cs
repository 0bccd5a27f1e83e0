/*
 * Switches Unity scenes either at once or asynchronously, and keeps a stack of earlier scenes so
 * callers can return to them. A lazily created single instance holds the userData handed to the
 * next scene, the start time of an async change and the transition events. changeSceneAsync stores
 * the target on the current IScene. It then either starts the load coroutine right away or flags
 * the scene and waits for resumeSavedChangeSceneAsync when the load panel must fade in first. The
 * push methods save the current scene name with the previous userData before switching, and the
 * pop methods restore that pair.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class SceneManager {
    public delegate void SceneCallback(string sceneName);

    /// <summary>
    /// Overwritten by every change, including one made by a pop, and saved into a ScenePair by the
    /// push methods.
    /// </summary>
    public object userData;
    /// <summary>
    /// Set when an async change starts; changeSceneCoroutine subtracts it from the finish time to
    /// log how long the load took.
    /// </summary>
    public DateTime _timer;

    public event SceneCallback OnSceneTransitionBegin;
    public event SceneCallback OnSceneTransitionEnd;
    public event SceneCallback OnSceneChanged;

    private static SceneManager _instance = null;

    /// <summary>
    /// Created on first access; the private constructor also replaces the static sceneStack.
    /// </summary>
    public static SceneManager sharedManager {
        get {
            if (_instance == null)
                _instance = new SceneManager();
            return _instance;
        }
    }

    public void changeSceneAsync(string sceneID, object data = null)
    {
        GameConsole.Log("Changing scene asyc to " + sceneID);

        // Without a current scene only an error is logged, and the transition-begin event is not
        // raised.
        IScene currentScene = IScene.CurrentScene;
        
        if (currentScene != null)
        {
            _timer = System.DateTime.Now;
            userData = data;

            // The target is stored on the scene because changeSceneCoroutine and
            // resumeSavedChangeSceneAsync read it back from IScene.CurrentScene.
            currentScene.sceneNameForAsyncLoad = sceneID;

            if (OnSceneTransitionBegin != null)
            {
                OnSceneTransitionBegin(sceneID);
            }

            // Only scenes whose load type shows the panel on exit go through it; any other scene
            // starts loading at once.
            if (currentScene.loadType == SceneLoadType.ShowOnExit || currentScene.loadType == SceneLoadType.ShowOnInitAndExit)
            {
                // An already visible panel is not shown again, and the load starts immediately.
                if (UILoadPanel.IsVisible) {
                    currentScene.StartCoroutine(changeSceneCoroutine());
                }
                else
                {
                    UILoadPanel.ShowOnExit(currentScene.loadShowEnd); 

                    // Tests the ShowImmediate flag bit; without it the load starts only when
                    // resumeSavedChangeSceneAsync is called.
                    if ((currentScene.loadShowEnd & SceneLoadShowType.ShowImmediate) == SceneLoadShowType.ShowImmediate) {
                        currentScene.StartCoroutine(changeSceneCoroutine());
                    }
                    else {
                        currentScene._isChangingSceneToNextAndWaitingFadeEnd = true;
                        currentScene.OnLoadScreenFadeStart();
                        GameConsole.Log("SCENEMANAGER: Will wait FADE END");
                    }
                }
            }
            else {
                currentScene.StartCoroutine(changeSceneCoroutine());
            }


        }
        else {
            GameConsole.LogError("Changing scene to "+sceneID+" FAILED. Currentscene is null!");
        }
    }
    
    /// <summary>
    /// Starts the load that changeSceneAsync deferred, using the target saved on the current scene;
    /// it does nothing when there is no current scene.
    /// </summary>
    public void resumeSavedChangeSceneAsync()
    {
        GameConsole.Log("SCENEMANAGER: resumeSavedChangeSceneAsync");
        IScene currentScene = IScene.CurrentScene;
        
        if (currentScene != null)
        {
            GameConsole.Log("SCENEMANAGER: Start changeSceneCoroutine");
            currentScene.StartCoroutine(changeSceneCoroutine());
        }
    }
    
    /// <summary>
    /// Runs on the current scene's MonoBehaviour and logs the elapsed time after the async
    /// operation completes.
    /// </summary>
    IEnumerator changeSceneCoroutine() 
    {
        AsyncOperation async = Application.LoadLevelAsync(IScene.CurrentScene.sceneNameForAsyncLoad);
        yield return async;

        DateTime now = DateTime.Now;
        TimeSpan time = now - _timer;
        GameConsole.Log("-->Scene " + this.GetType().Name + " loaded in " + time.TotalSeconds.ToString() + "(s)");
    }

    /// <summary>
    /// Loads synchronously, with no events, no load panel and no timer.
    /// </summary>
    public void changeScene(string sceneID, object data = null)
    {
        userData = data;
        Application.LoadLevel(sceneID);
    }

    /// <summary>
    /// This field is static and is created in the constructor, so it stays null until sharedManager
    /// is first read.
    /// </summary>
    public static Stack<ScenePair> sceneStack;

    private SceneManager() {
        sceneStack = new Stack<ScenePair>();
    }


    public class ScenePair
    {
        public string sceneId;
        public object userData;

        public ScenePair(string sid, object data = null)
        {
            sceneId = sid;
            userData = data;
        }
    }

    /// <summary>
    /// In scene A with data x, pushScene("B", y) stacks (A, x) and loads B with y; popScene later
    /// reloads A with x.
    /// </summary>
    public void pushScene(string sceneID, object data = null)
    {
        string scene = Application.loadedLevelName;
        object tmpdata = userData;
        ScenePair pair = new ScenePair(scene, tmpdata);

        sceneStack.Push(pair);
        changeScene(sceneID, data);
    }

    /// <summary>
    /// On an empty stack nothing happens.
    /// </summary>
    public void popScene()
    {
        if (sceneStack.Count > 0)
        {
            ScenePair stackPair = sceneStack.Pop();
            changeScene(stackPair.sceneId, stackPair.userData);
        }
    }
    
    /// <summary>
    /// Works like pushScene but switches through changeSceneAsync; the pair is pushed even if that
    /// change fails because there is no current scene.
    /// </summary>
    public void pushSceneAsync(string sceneID, object data = null)
    {
        string scene = Application.loadedLevelName;
        object tmpdata = userData;
        ScenePair pair = new ScenePair(scene, tmpdata);

        sceneStack.Push(pair);
        changeSceneAsync(sceneID, data);
    }
    
    public void popSceneAsync()
    {
        if (sceneStack.Count > 0)
        {
            ScenePair stackPair = sceneStack.Pop();
            changeSceneAsync(stackPair.sceneId, stackPair.userData);
        }
    }

    public void resetStack()
    {
        sceneStack.Clear();
    }
    
    /// <summary>
    /// Lets scene code raise the events from outside; changeSceneAsync itself raises only the begin
    /// event.
    /// </summary>
    public void callSceneTransitionBegin(string sceneId)
    {
        if (OnSceneTransitionBegin != null)
        {
            OnSceneTransitionBegin(sceneId);
        }
    }
    
    public void callSceneTransitionEnd(string sceneId)
    {
        if (OnSceneTransitionEnd != null)
        {
            OnSceneTransitionEnd(sceneId);
        }
    }

    public void callSceneChanged(string sceneId)
    {
        if (OnSceneChanged != null)
        {
            OnSceneChanged(sceneId);
        }
    }

}

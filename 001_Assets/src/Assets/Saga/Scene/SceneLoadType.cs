// Whether a scene shows the load panel when it is left (SceneManager.changeSceneAsync).
public enum SceneLoadType
{
	None = 0,
	ShowOnExit = 1,
	/// <summary>
	/// On exit, changeSceneAsync treats this the same as ShowOnExit.
	/// </summary>
	ShowOnInitAndExit = 2
}

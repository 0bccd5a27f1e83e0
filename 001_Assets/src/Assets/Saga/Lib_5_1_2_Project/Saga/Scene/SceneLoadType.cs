// When a scene shows the load panel: never, or when it is left (and also when it starts).
public enum SceneLoadType
{
	None,
	ShowOnExit,
	ShowOnInitAndExit
}

/// <summary>The scene names by id (ChangeScene looks a field up by the name of its ESceneIDs value).</summary>
public static class SceneIDs
{
	/// <summary>
	/// ChangeScene finds these fields by the name of an ESceneIDs value, so renaming a field breaks
	/// that lookup.
	/// </summary>
	public const string Login = "scene_login";
	public const string Map = "Map";
	public const string PVE = "scene_pve";
}

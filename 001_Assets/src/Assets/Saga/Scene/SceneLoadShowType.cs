/// <summary>
/// Combinable bit flags for the load screen; Generic sets none.
/// </summary>
[System.Flags]
public enum SceneLoadShowType
{
	Generic = 0,
	Transparent = 1,
	ShowImmediate = 2,
	Lore = 4,
	FiniteProgressBar = 8,
	ContinuousProgressBar = 16,
	Logo = 32,
	Version = 64
}

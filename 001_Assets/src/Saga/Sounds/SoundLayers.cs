/// <summary>
/// Ids of the sound effect layers; SoundManager makes one layer for each.
/// </summary>
public enum SoundLayers
{
	Effects,
	UserInterface
}

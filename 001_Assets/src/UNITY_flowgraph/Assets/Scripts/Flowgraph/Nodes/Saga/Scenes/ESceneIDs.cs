/// <summary>
/// Scene IDs Login, Map and PVE, numbered 0, 1 and 2.
/// </summary>
public enum ESceneIDs
{
    Login,
    Map,
    PVE
}

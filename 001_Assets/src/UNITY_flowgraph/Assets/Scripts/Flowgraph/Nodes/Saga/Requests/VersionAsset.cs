/*
 * An asset that holds a version as major, minor and build integers.
 */
using UnityEngine;

public class VersionAsset : ScriptableObject
{
    public int MajorVersion;
    public int MinorVersion;
    public int Build;
}

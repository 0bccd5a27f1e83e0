using UnityEngine;

/// <summary>Prefabs found by name (the battle's trails).</summary>
public class DbPrefabs : DbContainer<GameObject>
{
}

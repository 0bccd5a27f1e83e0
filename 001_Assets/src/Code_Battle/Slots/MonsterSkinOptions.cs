using UnityEngine;

// Per-skin settings of a monster prefab: scale, health bar placement, position set and animation names
public class MonsterSkinOptions : MonoBehaviour
{
    public Vector2 scale = Vector2.one;
    public float healthBarSize;
    public Vector2 healthBarOffset;
    public bool useAlternativePositionSet;
    public string animationIdle = "Idle";
    public string animationAttackFront = "Attack";
    public string animationAttackBack = "Attack";
    public string animationHit = "Hit";
    public string animationDeath = "Death";
}

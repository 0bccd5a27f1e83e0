/*
 * Holds the chest icon and count label the battle loot display toggles.
 */
using UnityEngine;
using UnityEngine.UI;

public class BattleChest : MonoBehaviour
{
    public Image imageChest;
    public Text textCount;
}

/*
 * Holds the icon and count label the battle loot display uses for coins.
 */
using UnityEngine;
using UnityEngine.UI;

public class BattleCoins : MonoBehaviour
{
    public Image imageChest;
    public Text textCount;
}

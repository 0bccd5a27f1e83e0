/*
 * Links charge-bar and loot panels; statics keep the last tab and unit across instances.
 */
using UnityEngine;

public class BattlePanelUnitInfo : MonoBehaviour
{
	public TempChargeBar monstersChargePanel;
	public BattleLoot lootPanel;

	public static int LastTabIndex = 0;
	public static BattleSlotBase LastSelectedUnit = null;
}

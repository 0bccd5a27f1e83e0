/*
 * Shows this button only while a unit is selected and stores that unit in
 * BattlePanelUnitInfo.LastSelectedUnit. Presses are forwarded to BattleHandler. Start subscribes
 * before hiding the object, so the selection event can show it again.
 */
using UnityEngine;

public class ButtonInfo : MonoBehaviour
{
	private void Start()
	{
		BattleHandler.Instance.OnUnitSelected += Instance_OnUnitSelected;
		BattleHandler.Instance.OnUnitDeselected += Instance_OnUnitDeselected;
		gameObject.SetActive(false);
	}

	private void Instance_OnUnitSelected(BattleSlotBase unit)
	{
		BattlePanelUnitInfo.LastSelectedUnit = unit;
		gameObject.SetActive(true);
	}

	private void Instance_OnUnitDeselected(BattleSlotBase unit)
	{
		gameObject.SetActive(false);
	}

	public void OnPushed()
	{
		BattleHandler.Instance.callButtonUnitInfoPushed();
	}
}

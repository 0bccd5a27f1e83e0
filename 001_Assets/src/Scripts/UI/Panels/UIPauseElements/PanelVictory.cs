/*
 * Victory popup that fills its reward list from the current battle's gained items when opened, if
 * a battle controller and a battle exist. It returns to the Map scene with no battle result
 * whenever it closes.
 */
using UnityEngine;
using Saga.Database.Entities;

public class PanelVictory : PanelDialog
{

	public UIRewardList rewardList;

	public void OnOk()
	{
		hideDialog();
	}

	public override void OnOpenned()
	{
		base.OnOpenned();
		if (BattleController.Instance && BattleController.Instance.battle!=null)
		{
			rewardList.init(BattleController.Instance.battle.ItemsGained);
		}
	}


	public override void OnClosed()
	{
		SceneManager.sharedManager.changeSceneAsync("Map", null);
		base.OnClosed();
	}
}

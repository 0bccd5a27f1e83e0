/*
 * Rebuilds the list: it calls clear first, then spawns one UIReward per item in list order and
 * fills each from its item.
 */
using UnityEngine;
using UnityEngine.UI;
using Saga.Database.Entities;

public class UIRewardList : UISpawner {
	public void init(InventoryItemInfoList list)
	{
		this.clear();
		foreach (InventoryItemInfo item in list) {
			UIReward reward = this.spawn<UIReward>(true);
			reward.init(item);
		}
	}
}

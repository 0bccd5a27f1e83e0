using UnityEngine;
using UnityEngine.UI;
using Saga.SagaWS;
using Saga.Database.Entities;
using Saga.Database.Data;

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

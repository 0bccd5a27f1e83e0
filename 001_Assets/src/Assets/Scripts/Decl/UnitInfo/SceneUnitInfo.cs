/*
 * Scene controller for a single unit's info screen. Awake publishes the instance in the static
 * self, and OnDestroy clears both statics. The caller must set unitSelected before init runs, as
 * TrainingItemUI does.
 */
using ALTEVEL;
using UnityEngine;

public class SceneUnitInfo : IScene 
{
	public BattleStatsCalculator bsCalc; 

	public static SceneUnitInfo self;
	public static UnitInfo unitSelected;
	BattleSlotBase bsBase;

	#region Init

	void Awake()
	{
		self = this;
	}

	void OnDestroy() 
	{
		self = null;
		unitSelected = null;
	}

	public override void init()
	{
		base.init();

		var units = new UnitInfoList();
		units.Add(unitSelected);

		// finilize is called only when the inventory request comes back with status Received, so
		// on any other status the top menu is not finalized.
		AETopMenu.self.RequestData(finilize =>
		{
			RequestInventoryForUnit.New(PlayerInfo.sharedInstance.playerId, unitSelected.UnitID, (request) =>
			{
				if (request.status == SagaRequest.Status.Received)
				{
					var data = (request as RequestInventoryForUnit).Result;

					UnifiedRequest.Instance.Send(o => finilize());
				}
			});
		});
	}

	#endregion

	public void ButtonClick(UnitInfoButton.Action action)
	{
		switch (action)
		{
			case UnitInfoButton.Action.LeaveScene:
				Utils.LoadLastLevel();
				break;
			case UnitInfoButton.Action.CloseSkillsPopup:
				AEPopup.GetPopUpByID("unit_skills").Hide();
				break;
		}
	}
}

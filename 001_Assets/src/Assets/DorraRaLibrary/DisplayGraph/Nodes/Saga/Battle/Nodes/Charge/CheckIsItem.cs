/*
 * Branches on the battle controller's current selection: OnItem when it is an InventoryItemInfo,
 * OnSkill otherwise. There is no Sync output, so exactly one branch fires.
 */
using UnityEngine;
using flowgraph;

namespace flowgraph.nodes.saga.battle.charge
{
	[System.Serializable]
	[FlowgraphInput("Sync", AnchorType.Default)]
	[FlowgraphOutput("OnSkill", AnchorType.Event)]
	[FlowgraphOutput("OnItem", AnchorType.Event)]
	public class CheckIsItem : Node
	{
		public CheckIsItem() : base() { }
		
		public void Sync()
		{
			// A null selection fails the is test, so it goes to OnSkill.
			if (BattleController.Instance.SelectedItem is InventoryItemInfo){
				SyncVia("OnItem");
			}else {
				SyncVia("OnSkill");
			}
		}
	}
}

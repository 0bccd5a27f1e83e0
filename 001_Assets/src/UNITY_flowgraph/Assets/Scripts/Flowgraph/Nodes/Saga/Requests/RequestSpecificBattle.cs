/*
 * Flowgraph node that prepares a battle. It batches four unified request modes (enter quest,
 * explore, player inventory and player party) together with the player, quest and encounter ids
 * from its inputs. The reply's explore battle info is completed with the inventory items and squad
 * units from the same reply, then published on battleInfo, and control continues via OnSuccess.
 */
using UnityEngine;
using static Saga.Cloud;
using Saga;
using Saga.Database;
using Saga.Database.Entities;
namespace flowgraph.nodes.saga.cloud
{
    [System.Serializable]
    [FlowgraphInput("playerId", AnchorType.String)]
	[FlowgraphOutput("battleInfo", AnchorType.Other)]
    [FlowgraphOutput("OnFailed", AnchorType.Event)]
    [FlowgraphInput("floor", AnchorType.Integer)]
    [FlowgraphOutput("OnSuccess", AnchorType.Event)]
    [FlowgraphInput("questId", AnchorType.String)]
    [FlowgraphInput("subQuestId", AnchorType.String)]
    [FlowgraphInput("Sync", AnchorType.Default)]
	public class RequestSpecificBattle : Node
	{
        public void Sync()
        {
            start();
        }

        public override void start()
        {
            base.start();

            // All four modes and three input fields are appended to the shared UnifiedRequest
            // instance and dispatched by the single Send call.
            ALTEVEL.UnifiedRequest r = ALTEVEL.UnifiedRequest.Instance;

            r.AppendRequest(ALTEVEL.RequestMode.EnterQuest);
            r.AppendRequest(ALTEVEL.RequestMode.Explore);
            r.AppendRequest(ALTEVEL.RequestMode.PlayerInventory);
            r.AppendRequest(ALTEVEL.RequestMode.PlayerParty);

            r.AppendInputField(ALTEVEL.InputParam.PlayerID, getInputString("playerId", null));
            r.AppendInputField(ALTEVEL.InputParam.QuestID, getInputString("questId", null));
            // The subQuestId input is sent as the EncounterID field.
            r.AppendInputField(ALTEVEL.InputParam.EncounterID, getInputString("subQuestId", null));

            r.Send(OnAEOutput);
        }

        void OnAEOutput(ALTEVEL.UnifiedRequest.Output data)
        {
            // The handler ends the node and acts on every reply without checking isRunning.
            end();

            var battleInfo = data.Explore.battleInfo;
            // battleInfo is taken from the Explore part of the reply and filled in place with
            // items and units before it is published.
            battleInfo.PlayerItems = data.Inventory.items;
            battleInfo.PlayerUnits = data.Squad.units;
            setValue("battleInfo", battleInfo);
            SyncVia("OnSuccess");
        }

        void OnRequestFinished(SagaRequest request)
        {
        }
	}
}

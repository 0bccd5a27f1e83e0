/*
 * Flow-graph node that, when its Sync input fires or it starts, creates a RequestWaveInfo from its
 * player, quest, encounter, floor and wave inputs and passes OnRequestFinished as the completion
 * callback. When the callback arrives while the node is still running, it ends the node and fires
 * either OnFailed or OnFinished. Before OnFinished, it sets the monsters, isBoss and isLast
 * outputs.
 */
using System;
using UnityEngine;

namespace flowgraph.nodes.saga.cloud
{
    [FlowgraphInput("Sync", AnchorType.Default)]
    [FlowgraphOutput("OnFinished", AnchorType.Event)]
    [FlowgraphInput("playerId", AnchorType.String)]
    [FlowgraphInput("questId", AnchorType.String)]
    [FlowgraphInput("encounterId", AnchorType.String)]
    [FlowgraphInput("floorIndex", AnchorType.Integer)]
    [FlowgraphInput("waveIndex", AnchorType.Integer)]
    [FlowgraphOutput("monsters", AnchorType.Array)]
    [FlowgraphOutput("isBoss", AnchorType.Bool)]
    [FlowgraphOutput("isLast", AnchorType.Bool)]
    [FlowgraphOutput("OnFailed", AnchorType.Event)]
    public class RequestWave : Node
    {
        private RequestWaveInfo request;

        public void Sync()
        {
            start();
        }

        public override void start()
        {
            // Unconnected inputs default to empty strings and zero indices.
            request = RequestWaveInfo.New(getInputString("playerId", String.Empty), getInputString("questId", String.Empty),
                                          getInputString("encounterId", string.Empty), getInputInt("floorIndex", 0),
                                          getInputInt("waveIndex", 0), OnRequestFinished);
            base.start();
        }

        private void OnRequestFinished(SagaRequest request)
        {
            // A callback that arrives after the node stopped running is ignored.
            if (isRunning)
            {
                end();
                // Any status other than Received is treated as failure.
                if (request.status != SagaRequest.Status.Received)
                {
                    SyncVia("OnFailed");
                    return;
                }
                WaveInfo wave = (request as RequestWaveInfo).Result;
                setValue("monsters", wave.Monsters);
                setValue("isBoss", wave.Monsters.Exists(m => m.isBoss));
                // With weavesCount 5, waveIndex 4 gives 4 >= 4, so isLast is true.
                setValue("isLast", getInputInt("waveIndex", 0) >= BattleController.Instance.battle.weavesCount - 1);
                SyncVia("OnFinished");
            }
        }
    }

}

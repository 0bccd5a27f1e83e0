/*
 * Flowgraph node that sends a ServerInfo request through the unified request queue when its Sync
 * input fires. When the response arrives, it records the gap between the client clock and the
 * server clock in PlayerInfo. It then compares the build's bundled version asset with the version
 * the server reports. A build that is not older goes on via OnFinished with the serverInfo output
 * set. An older build shows the update panel and fires OnFailed, as does a missing response.
 */
using UnityEngine;
using static Saga.Cloud;
using System;

namespace flowgraph.nodes.saga.requests
{
    [System.Serializable]
    [FlowgraphOutput("OnFailed", AnchorType.Event)]
    [FlowgraphInput("Sync", AnchorType.Default)]
    [FlowgraphOutput("serverInfo", AnchorType.Other)]
    [FlowgraphOutput("OnFinished", AnchorType.Event)]
    public class RequestServerInfo : Node
    {
        public void Sync()
        {
            start();
        }

        public override void start()
        {
            base.start();
            ALTEVEL.UnifiedRequest.Instance
                .AppendRequest(ALTEVEL.RequestMode.ServerInfo)
                .Send((data) =>
                {
                    // Responses that arrive after the node has stopped running are dropped.
                    if (isRunning)
                    {
                        end();
                        ServerInfo serverInfoNewData = data.ServerInfoResponse;
                        if (serverInfoNewData != null)
                        {
                            DateTime target = serverInfoNewData.serverDate;
                            DateTime now = DateTime.Now;
                            GameConsole.LogFormat("SERVER TIME: {0}", target.ToString("u"));
                            GameConsole.LogFormat("CLIENT TIME: {0}", now.ToString("u"));
                            // The difference is positive when the client clock is ahead. For
                            // example, client 12:00:05 and server 12:00:00 give +00:00:05.
                            TimeSpan timeDifferrece = now - target;
                            PlayerInfo.timeDifference = timeDifferrece;
                            // Stores the moment the offset was measured, next to the offset
                            // itself.
                            PlayerInfo.timeInitial = System.DateTime.Now;
                            GameConsole.LogFormat("TIME DIFFERRENCE: {0}", timeDifferrece.ToString());
                            VersionAsset asset = Resources.Load<VersionAsset>("version");
                            if (asset != null)
                            {
                                // Compares versions field by field: major, then minor, then build
                                // against revision. For example, local 1.2.0 against server 1.1.9
                                // passes at minor 2 > 1. Local 1.2.3 against server 1.2.4 reaches
                                // the revision check, where 3 >= 4 fails.
                                if (asset.MajorVersion >= serverInfoNewData.majorVersion)
                                {
                                    if (asset.MajorVersion > serverInfoNewData.majorVersion || asset.MinorVersion >= serverInfoNewData.minorVersion)
                                    {
                                        // An equal version passes, because the last test uses >=.
                                        if (asset.MajorVersion > serverInfoNewData.majorVersion || asset.MinorVersion > serverInfoNewData.minorVersion || asset.Build >= serverInfoNewData.revision)
                                        {
                                            Debug.LogFormat("Current version: {0}.{1}.{2}", asset.MajorVersion, asset.MinorVersion, asset.Build);
                                            Debug.LogFormat("Avaible version: {0}.{1}.{2}", serverInfoNewData.majorVersion, serverInfoNewData.minorVersion, serverInfoNewData.revision);
                                            setValue("serverInfo", serverInfoNewData);
                                            SyncVia("OnFinished");
                                        }
                                        else
                                        {
                                            OnVersionError(asset, serverInfoNewData);
                                        }
                                    }
                                    else
                                    {
                                        OnVersionError(asset, serverInfoNewData);
                                    }
                                }
                                else
                                {
                                    OnVersionError(asset, serverInfoNewData);
                                }
                            }
                            else
                            {
                                // Without a version asset in Resources, the version check is
                                // skipped and the response is accepted.
                                setValue("serverInfo", serverInfoNewData);
                                SyncVia("OnFinished");
                            }
                        }
                        else
                        {
                            GameConsole.LogError("SERVER INFO IS NULL");
                            SyncVia("OnFailed");
                        }
                    }
                });
        }

        /// <summary>
        /// Logs both versions, shows the error panel in its update mode, and fails the node.
        /// </summary>
        void OnVersionError(VersionAsset current, ServerInfo server)
        {
            Debug.LogErrorFormat("Current version: {0}.{1}.{2}", current.MajorVersion, current.MinorVersion, current.Build);
            Debug.LogErrorFormat("Avaible version: {0}.{1}.{2}", server.majorVersion, server.minorVersion, server.revision);
            UIErrorPanel.Current.setVisible(true);
            UIErrorPanel.Current.showPanelUpdate(true);
            SyncVia("OnFailed");
        }
    }
}

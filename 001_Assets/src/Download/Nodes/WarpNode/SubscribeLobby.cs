/*
 * Defines two nodes that ask the WarpClient singleton to subscribe to the lobby or to a room, then
 * wait for the reply while counting a timeout in update. Sync resets the elapsed time and starts.
 * Start registers the node as a request listener before sending the request. A success code fires
 * OnSubscribed; any other code, or reaching ConnectionTimeout, fires OnSubscribeFailed. Every exit
 * calls end first, which removes the listener.
 */
using UnityEngine;
using com.shephertz.app42.gaming.multiplayer.client;
using System;
using com.shephertz.app42.gaming.multiplayer.client.events;


namespace flowgraph.nodes.warp {
    [FlowgraphNode("SubscribeLobby"), FlowgraphInput("Sync", AnchorType.Default), FlowgraphOutput("OnSubscribeFailed", AnchorType.Event), FlowgraphOutput("OnSubscribed", AnchorType.Event)]
    [Serializable]
    public class SubscribeLobby : Node, com.shephertz.app42.gaming.multiplayer.client.listener.LobbyRequestListener { 
        /// <summary>
        /// Elapsed wait in seconds; it is not serialized and is reset by Sync.
        /// </summary>
        [NonSerialized, HideInInspector]
        public float timeElapsed = 0f;

        /// <summary>
        /// Seconds to wait for a reply. With the default of 5 and 0.5-second updates, failure fires
        /// on the tenth update.
        /// </summary>
        public float ConnectionTimeout = 5f;

        public void Sync(){
            timeElapsed = 0;
            start();
    	}
    	
        public override void start(){
            base.start();
            // The listener is added before the request, so a fast reply still reaches
            // onSubscribeLobbyDone.
            WarpClient.GetInstance().AddLobbyRequestListener(this);            
            WarpClient.GetInstance().SubscribeLobby();
        }

        public override void end(){
            WarpClient.GetInstance().RemoveLobbyRequestListener(this);
            base.end();
        }

        public override void update(float dt) {
            base.update(dt);

            if (isRunning) {
                timeElapsed += dt;

                // The timeout ends the node, which removes the listener before the failure fires.
                if (timeElapsed >= ConnectionTimeout) {
                    end();
                    SyncVia("OnSubscribeFailed");
                }
            }
        }
        /// <summary>
        /// Progress follows elapsed time, for example 2.5 of 5 seconds gives 0.5. It returns a
        /// value even when the node is not running.
        /// </summary>
        public override float GetProgress() {
            return Mathf.Clamp01(timeElapsed / ConnectionTimeout);
        }

		public void onSubscribeLobbyDone(LobbyEvent eventObj) {
            byte result = eventObj.getResult();
            // Any code other than success counts as failure.
            if (result == WarpResponseResultCode.SUCCESS) {
                end();
                SyncVia("OnSubscribed");
            }
            else {
                end();
                SyncVia("OnSubscribeFailed");
            }
		}

		public void onJoinLobbyDone(LobbyEvent eventObj) {
		}

		public void onUnSubscribeLobbyDone(LobbyEvent eventObj) {
		}

		public void onLeaveLobbyDone(LobbyEvent eventObj) {
		}

		public void onGetLiveLobbyInfoDone(LiveRoomInfoEvent eventObj) {
		}
	}

    /// <summary>
    /// Room counterpart of SubscribeLobby, with the same timeout and listener lifecycle, but the
    /// room id comes from the RoomID input.
    /// </summary>
    [FlowgraphNode("SubscribeRoom"), FlowgraphInput("Sync", AnchorType.Default), FlowgraphInput("RoomID", AnchorType.String), FlowgraphOutput("OnSubscribeFailed", AnchorType.Event), FlowgraphOutput("OnSubscribed", AnchorType.Event), Serializable]
    public class SubscribeRoom : Node, com.shephertz.app42.gaming.multiplayer.client.listener.RoomRequestListener { 
        [NonSerialized, HideInInspector]
        public float timeElapsed = 0f;
        public float ConnectionTimeout = 5f;

        public void Sync(){
            timeElapsed = 0;
            start();
    	}

        /// <summary>
        /// The RoomID input is read fresh on each call, both for the request and for the failure
        /// log.
        /// </summary>
        public string getRoomID(){
        	string roomid = getInputString ("RoomID");        	
        	return roomid;
        }
    	
        public override void start(){
            base.start();
            WarpClient.GetInstance().AddRoomRequestListener(this);            
            // The listener is registered before the request so a fast reply is not lost.
            WarpClient.GetInstance().SubscribeRoom(getRoomID());
        }

        public override void end(){
            WarpClient.GetInstance().RemoveRoomRequestListener(this);
            base.end();
        }

        public override void update(float dt) {
            base.update(dt);

            if (isRunning) {
                timeElapsed += dt;

                if (timeElapsed >= ConnectionTimeout) {
                    end();
                    SyncVia("OnSubscribeFailed");
                }
            }
        }

        public override float GetProgress() {
            return Mathf.Clamp01(timeElapsed / ConnectionTimeout);
        }
		
		/// <summary>
		/// On a failure code, the room id and result code are logged before OnSubscribeFailed; the
		/// timeout path does not log.
		/// </summary>
		public void onSubscribeRoomDone(RoomEvent eventObj) {
            byte result = eventObj.getResult();
            if (result == WarpResponseResultCode.SUCCESS) {
                end();
                SyncVia("OnSubscribed");
            }
            else {
                end();
                Debug.LogError("Error subscribing room " + getRoomID() + " " + eventObj.getResult());
                SyncVia("OnSubscribeFailed");
            }
		}

		public void onUnSubscribeRoomDone(RoomEvent eventObj) {
		}

		public void onJoinRoomDone(RoomEvent eventObj) {
		}

		public void onLeaveRoomDone(RoomEvent eventObj) {
		}

		public void onGetLiveRoomInfoDone(LiveRoomInfoEvent eventObj) {
		}

		public void onSetCustomRoomDataDone(LiveRoomInfoEvent eventObj) {
		}

		public void onUpdatePropertyDone(LiveRoomInfoEvent lifeLiveRoomInfoEvent) {
		}

		public void onLockPropertiesDone(byte result) {
		}

		public void onUnlockPropertiesDone(byte result) {
		}
	}
}

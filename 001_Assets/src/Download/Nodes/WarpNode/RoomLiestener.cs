/*
 * Registers with the WarpClient singleton as a notification listener while running, and turns room
 * and user notifications into graph events. Each handled notification writes the RoomID and
 * UserName outputs before firing its anchor, so downstream nodes can read them. Sync starts
 * listening and end unregisters. Lobby, chat, property, move, turn and game notifications are
 * accepted but produce nothing.
 */
using System;
using UnityEngine;
using com.shephertz.app42.gaming.multiplayer.client;
using com.shephertz.app42.gaming.multiplayer.client.events;
using System.Collections.Generic;

namespace flowgraph.nodes.warp {
    [FlowgraphNode("RoomLiestener"), FlowgraphInput("Sync", AnchorType.Default), FlowgraphOutput("UserName", AnchorType.String), FlowgraphOutput("OnUserResumed", AnchorType.Event), FlowgraphOutput("OnUserPaused", AnchorType.Event), FlowgraphOutput("OnUserJoinedRoom", AnchorType.Event), FlowgraphOutput("OnUserLeftRoom", AnchorType.Event), FlowgraphOutput("OnRoomDestroyed", AnchorType.Event), FlowgraphOutput("OnRoomCreaded", AnchorType.Event), FlowgraphOutput("RoomID", AnchorType.String)]
    [Serializable]
    public class RoomLiestener : Node, com.shephertz.app42.gaming.multiplayer.client.listener.NotifyListener {	
		public void Sync() {
            start();
        }
		
        public override void start() {
            base.start();
            // Callbacks do not check isRunning, so notifications reach the graph for as long as
            // the node stays registered.
            WarpClient.GetInstance().AddNotificationListener(this);
        }

        public override void end() {
			// Unregistering here is what stops further callbacks; without calling end, the node
			// keeps firing events.
			WarpClient.GetInstance().RemoveNotificationListener(this);
			base.end();
		}

		/// <summary>
		/// For room creation and destruction, UserName holds the room owner rather than an acting
		/// user.
		/// </summary>
		public void onRoomCreated(RoomData eventObj) {
			setValue("RoomID", eventObj.getId());
			setValue("UserName", eventObj.getRoomOwner());
			SyncVia("OnRoomCreaded");
		}

		public void onRoomDestroyed(RoomData eventObj) {
			setValue("RoomID", eventObj.getId());			
			setValue("UserName", eventObj.getRoomOwner());
			SyncVia("OnRoomDestroyed");
		}

		public void onUserLeftRoom(RoomData eventObj, string username) {
			setValue("RoomID", eventObj.getId());
			setValue("UserName", username);
			SyncVia("OnUserLeftRoom");
		}

		public void onUserJoinedRoom(RoomData eventObj, string username) {
			setValue("RoomID", eventObj.getId());
            setValue("UserName", username);
			SyncVia("OnUserJoinedRoom");
		}

		/// <summary>
		/// Lobby joins and leaves are part of the listener interface but are not forwarded.
		/// </summary>
		public void onUserLeftLobby(LobbyData eventObj, string username) {
		}

		public void onUserJoinedLobby(LobbyData eventObj, string username) {
		}

		/// <summary>
		/// RoomID receives the location id, which may name a lobby; isLobby is not checked.
		/// </summary>
		public void onUserPaused(string locid, bool isLobby, string username) {
			setValue("UserName", username);
			setValue("RoomID", locid);
			SyncVia("OnUserPaused");
		}

		public void onUserResumed(string locid, bool isLobby, string username) {
			setValue("UserName", username);
			setValue("RoomID", locid);
			SyncVia("OnUserResumed");
		}

		public void onChatReceived(ChatEvent eventObj) {
		}

		public void onUpdatePeersReceived(UpdateEvent eventObj) {
		}

		public void onUserChangeRoomProperty(RoomData roomData, string sender, Dictionary<string, object> properties, Dictionary<string, string> lockedPropertiesTable) {
		}

		public void onPrivateChatReceived(string sender, string message) {
		}

		public void onMoveCompleted(MoveEvent moveEvent) {
		}

		public void onGameStarted(string sender, string roomId, string nextTurn) {
		}

		public void onGameStopped(string sender, string roomId) {
		}

        public void onPrivateUpdateReceived(string sender, byte[] update, bool fromUdp) {
        }

        public void onNextTurnRequest(string lastTurn) {
        }
    }
}

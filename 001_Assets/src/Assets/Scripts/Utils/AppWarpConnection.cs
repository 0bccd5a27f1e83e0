/*
 * Bridges the WarpClient singleton to the game. Awake makes this component Instance and registers
 * it for notifications and room answers. Update connects as PlayerInfo's userId as soon as that id
 * is set. Requests go straight to the client. Answers come back through the listener methods,
 * which record the joined room, pay out stored callbacks or raise the public events.
 * Property-update callbacks are matched to answers in call order, and leave and unsubscribe
 * callbacks are matched by room id.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using com.shephertz.app42.gaming.multiplayer.client;
using com.shephertz.app42.gaming.multiplayer.client.events;
using com.shephertz.app42.gaming.multiplayer.client.listener;

/// <summary>The game's wrapper over the AppWarp client: connected as the player's user id, it hands the
/// room requests to WarpClient and passes its answers and the room's notifications on as events.</summary>
public class AppWarpConnection : MonoBehaviour, NotifyListener, RoomRequestListener
{
	/// <summary>
	/// Live-room answer signature: the success flag, then the room's id, name, owner, custom data,
	/// joined users and properties.
	/// </summary>
	public delegate void RoomInfoCallback(bool success, string roomId, string roomName, string roomOwner, string customData, string[] joinedUsers, Dictionary<string, object> properties);

	public static AppWarpConnection Instance { get; private set; }

	public string connectedUserName;
	/// <summary>
	/// Empty until a join succeeds; it is cleared as soon as LeaveRoom is called for this room,
	/// before the server answers.
	/// </summary>
	public string joinedRoomId = string.Empty;
	public Action<string, string, Dictionary<string, object>> OnUserUpdatedProperties;
	public Action<string, string> OnUserJoinedRoom, OnUserLeftRoom, OnChatReceiver;
	public RoomInfoCallback OnGetLiveRoomInfoDone;

	/// <summary>
	/// FIFO: each UpdateRoomProperties call enqueues one callback, possibly null, and each update
	/// answer dequeues the oldest.
	/// </summary>
	readonly Queue<Action<bool>> propertyCallbacks = new Queue<Action<bool>>();
	/// <summary>
	/// Keyed by room id: a second request for the same room replaces the earlier callback, and the
	/// entry is removed when its answer arrives.
	/// </summary>
	readonly Dictionary<string, Action<bool>> leaveCallbacks = new Dictionary<string, Action<bool>>(), unsubscribeCallbacks = new Dictionary<string, Action<bool>>();

	public bool IsJoined { get { return !string.IsNullOrEmpty(joinedRoomId); } }

	WarpClient Client { get { return WarpClient.GetInstance(); } }

	void Awake()
	{
		Instance = this;
		Client.AddNotificationListener(this);
		Client.AddRoomRequestListener(this);
	}

	void OnDestroy()
	{
		Client.RemoveNotificationListener(this);
		Client.RemoveRoomRequestListener(this);
		// Instance is cleared only if no newer component has taken it over.
		if (Instance == this) Instance = null;
	}

	void Update()
	{
		// The assignment inside the call leaves connectedUserName non-empty after the first
		// connect, so later frames skip this.
		if (string.IsNullOrEmpty(connectedUserName) && !string.IsNullOrEmpty(PlayerInfo.sharedInstance.userId))
			Client.Connect(connectedUserName = PlayerInfo.sharedInstance.userId);
	}

	public void JoinRoom(string roomId)
	{
		// The connect check runs first, so a join made right after the user id is set does not
		// wait a frame for the connection.
		Update();
		Client.JoinRoom(roomId);
		Client.SubscribeRoom(roomId);
	}

	public void GetLiveRoomInfo(string roomId, RoomInfoCallback cb)
	{
		// cb joins OnGetLiveRoomInfoDone and runs when the client's answer reaches
		// onGetLiveRoomInfoDone.
		OnGetLiveRoomInfoDone += cb;
		Client.GetLiveRoomInfo(roomId);
	}

	public void UpdateRoomProperties(string roomId, Dictionary<string, object> properties, List<string> remove, Action<bool> cb)
	{
		// Enqueued before the request, so the callback is already waiting when the answer arrives.
		propertyCallbacks.Enqueue(cb);
		Client.UpdateRoomProperties(roomId, properties, remove);
	}

	public void SendChat(string message) { Client.SendChat(message); }

	public void LeaveRoom(string roomId, Action<bool> cb)
	{
		// A null cb leaves any earlier callback for this room in place.
		if (cb != null) leaveCallbacks[roomId] = cb;
		if (roomId == joinedRoomId) joinedRoomId = string.Empty;
		Client.LeaveRoom(roomId);
	}

	public void UnsubscribeRoom(string roomId, Action<bool> cb)
	{
		if (cb != null) unsubscribeCallbacks[roomId] = cb;
		Client.UnsubscribeRoom(roomId);
	}

	public void DestroyRoom(string roomId, Action<bool> cb)
	{
		// cb is called with true right after the delete is handed to the client, without waiting
		// for an answer.
		Client.DeleteRoom(roomId);
		if (cb != null) cb(true);
	}

	static void Done(Dictionary<string, Action<bool>> callbacks, RoomEvent e)
	{
		Action<bool> cb;
		// The entry is removed before cb runs, so cb can register a new callback for the same
		// room; answers for rooms with no entry are ignored.
		if (callbacks.TryGetValue(e.getData().getId(), out cb)) { callbacks.Remove(e.getData().getId()); cb(e.getResult() == WarpResponseResultCode.SUCCESS); }
	}

	/// <summary>
	/// A failed join leaves joinedRoomId as it was.
	/// </summary>
	public void onJoinRoomDone(RoomEvent e) { if (e.getResult() == WarpResponseResultCode.SUCCESS) joinedRoomId = e.getData().getId(); }
	public void onLeaveRoomDone(RoomEvent e) { Done(leaveCallbacks, e); }
	public void onUnSubscribeRoomDone(RoomEvent e) { Done(unsubscribeCallbacks, e); }
	public void onUpdatePropertyDone(LiveRoomInfoEvent e)
	{
		// An answer with nothing queued is ignored; a null callback is still dequeued, which keeps
		// later callbacks in order.
		Action<bool> cb = propertyCallbacks.Count > 0 ? propertyCallbacks.Dequeue() : null;
		if (cb != null) cb(e.getResult() == WarpResponseResultCode.SUCCESS);
	}

	public void onGetLiveRoomInfoDone(LiveRoomInfoEvent e)
	{
		RoomData room = e.getData();
		// Raised on failure too, with success false; the room fields come from the event data.
		if (OnGetLiveRoomInfoDone != null) OnGetLiveRoomInfoDone(e.getResult() == WarpResponseResultCode.SUCCESS, room.getId(), room.getName(), room.getRoomOwner(), e.getCustomData(), e.getJoinedUsers(), e.getProperties());
	}

	public void onUserJoinedRoom(RoomData room, string user) { if (OnUserJoinedRoom != null) OnUserJoinedRoom(room.getId(), user); }
	public void onUserLeftRoom(RoomData room, string user) { if (OnUserLeftRoom != null) OnUserLeftRoom(room.getId(), user); }
	public void onChatReceived(ChatEvent e) { if (OnChatReceiver != null) OnChatReceiver(e.getMessage(), e.getSender()); }
	public void onUserChangeRoomProperty(RoomData room, string sender, Dictionary<string, object> properties, Dictionary<string, string> locked)
	{
		// The locked map is dropped; listeners get only the room id, sender and changed
		// properties.
		if (OnUserUpdatedProperties != null) OnUserUpdatedProperties(room.getId(), sender, properties);
	}

	/// <summary>
	/// These remaining listener methods fill out the interfaces and do nothing.
	/// </summary>
	public void onSubscribeRoomDone(RoomEvent e) { }
	public void onSetCustomRoomDataDone(LiveRoomInfoEvent e) { }
	public void onLockPropertiesDone(byte result) { }
	public void onUnlockPropertiesDone(byte result) { }
	public void onRoomCreated(RoomData e) { }
	public void onRoomDestroyed(RoomData e) { }
	public void onUserLeftLobby(LobbyData e, string user) { }
	public void onUserJoinedLobby(LobbyData e, string user) { }
	public void onUserPaused(string locid, bool isLobby, string user) { }
	public void onUserResumed(string locid, bool isLobby, string user) { }
	public void onUpdatePeersReceived(UpdateEvent e) { }
	public void onPrivateChatReceived(string sender, string message) { }
	public void onMoveCompleted(MoveEvent e) { }
	public void onGameStarted(string sender, string roomId, string nextTurn) { }
	public void onGameStopped(string sender, string roomId) { }
	public void onPrivateUpdateReceived(string sender, byte[] update, bool fromUdp) { }
	public void onNextTurnRequest(string lastTurn) { }
}

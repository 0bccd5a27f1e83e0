using System;
using System.Collections.Generic;
using UnityEngine;
using com.shephertz.app42.gaming.multiplayer.client;

/// <summary>The game's wrapper over the AppWarp client: the joined room, its users and properties, chat and room events.</summary>
public class AppWarpConnection : MonoBehaviour
{
	public delegate void RoomInfoCallback(bool success, string roomId, string roomName, string roomOwner, string customData, string[] joinedUsers, Dictionary<string, object> properties);

	class Room { public string owner; public List<string> users = new List<string>(); public Dictionary<string, object> properties = new Dictionary<string, object>(); }

	public static AppWarpConnection Instance { get; private set; }

	public string connectedUserName;
	public string joinedRoomId = string.Empty;
	public Action<string, string, Dictionary<string, object>> OnUserUpdatedProperties;
	public Action<string, string> OnUserJoinedRoom, OnUserLeftRoom, OnChatReceiver;
	public RoomInfoCallback OnGetLiveRoomInfoDone;

	readonly Dictionary<string, Room> rooms = new Dictionary<string, Room>();

	public bool IsJoined { get { return !string.IsNullOrEmpty(joinedRoomId); } }

	void Awake()
	{
		Instance = this;
	}

	void OnDestroy()
	{
		if (Instance == this) Instance = null;
	}

	Room Find(string roomId) { Room r; return roomId != null && rooms.TryGetValue(roomId, out r) ? r : null; }

	public void GetLiveRoomInfo(string roomId, RoomInfoCallback cb)
	{
		Room r = Find(roomId);
		if (cb != null) cb(r != null, roomId, roomId, r != null ? r.owner : null, string.Empty, r != null ? r.users.ToArray() : new string[0], r != null ? new Dictionary<string, object>(r.properties) : new Dictionary<string, object>());
	}

	public void UpdateRoomProperties(string roomId, Dictionary<string, object> properties, List<string> remove, Action<bool> cb)
	{
		Room r = Find(roomId);
		if (r == null && roomId != null) rooms[roomId] = r = new Room { owner = connectedUserName, users = { connectedUserName } };
		if (r != null)
		{
			if (properties != null) foreach (var kv in properties) r.properties[kv.Key] = kv.Value;
			if (remove != null) foreach (string key in remove) r.properties.Remove(key);
			if (OnUserUpdatedProperties != null) OnUserUpdatedProperties(roomId, connectedUserName, new Dictionary<string, object>(r.properties));
		}
		if (cb != null) cb(r != null);
	}

	public void SendChat(string message)
	{
		if (IsJoined && OnChatReceiver != null) OnChatReceiver(message, connectedUserName);
	}

	public void LeaveRoom(string roomId, Action<bool> cb)
	{
		Room r = Find(roomId);
		bool left = r != null && r.users.Remove(connectedUserName);
		if (roomId == joinedRoomId) joinedRoomId = string.Empty;
		if (left && OnUserLeftRoom != null) OnUserLeftRoom(roomId, connectedUserName);
		if (cb != null) cb(left);
	}

	public void UnsubscribeRoom(string roomId, Action<bool> cb)
	{
		if (cb != null) cb(Find(roomId) != null);
	}

	public void DestroyRoom(string roomId, Action<bool> cb)
	{
		bool found = rooms.Remove(roomId);
		if (found) WarpClient.GetInstance().DeleteRoom(roomId);
		if (cb != null) cb(found);
	}
}

// Stand-in for the AppWarp client SDK (com.shephertz.app42.gaming.multiplayer.client): an
// in-process lobby and room list. Subscribing answers the listeners at once; nothing leaves the process.
using System.Collections.Generic;
using com.shephertz.app42.gaming.multiplayer.client.events;
using com.shephertz.app42.gaming.multiplayer.client.listener;

namespace com.shephertz.app42.gaming.multiplayer.client
{
	public static class WarpResponseResultCode
	{
		public const byte SUCCESS = 0, AUTH_ERROR = 1, RESOURCE_NOT_FOUND = 2, RESOURCE_MOVED = 3, BAD_REQUEST = 4, CONNECTION_ERR = 5, UNKNOWN_ERROR = 6;
	}

	public class WarpClient
	{
		static WarpClient instance;
		readonly List<NotifyListener> notify = new List<NotifyListener>();
		readonly List<LobbyRequestListener> lobby = new List<LobbyRequestListener>();
		readonly List<RoomRequestListener> room = new List<RoomRequestListener>();
		readonly Dictionary<string, RoomData> rooms = new Dictionary<string, RoomData>();
		readonly HashSet<string> subscribedRooms = new HashSet<string>();
		public bool LobbySubscribed { get; private set; }

		public static WarpClient GetInstance() { return instance ?? (instance = new WarpClient()); }

		public void AddNotificationListener(NotifyListener l) { notify.Add(l); }
		public void RemoveNotificationListener(NotifyListener l) { notify.Remove(l); }
		public void AddLobbyRequestListener(LobbyRequestListener l) { lobby.Add(l); }
		public void RemoveLobbyRequestListener(LobbyRequestListener l) { lobby.Remove(l); }
		public void AddRoomRequestListener(RoomRequestListener l) { room.Add(l); }
		public void RemoveRoomRequestListener(RoomRequestListener l) { room.Remove(l); }

		public void SubscribeLobby()
		{
			LobbySubscribed = true;
			var e = new LobbyEvent(new LobbyData("lobby", "", "lobby"), WarpResponseResultCode.SUCCESS);
			foreach (var l in lobby.ToArray()) l.onSubscribeLobbyDone(e);
		}

		public void SubscribeRoom(string roomId)
		{
			RoomData data;
			bool found = roomId != null && rooms.TryGetValue(roomId, out data);
			if (found) subscribedRooms.Add(roomId);
			var e = new RoomEvent(found ? rooms[roomId] : new RoomData(roomId, "", roomId), found ? WarpResponseResultCode.SUCCESS : WarpResponseResultCode.RESOURCE_NOT_FOUND);
			foreach (var l in room.ToArray()) l.onSubscribeRoomDone(e);
		}

		/// <summary>A room made by another player: kept, and announced to lobby subscribers.</summary>
		public void CreateRoom(string roomId, string owner)
		{
			var data = new RoomData(roomId, owner, roomId);
			rooms[roomId] = data;
			if (LobbySubscribed) foreach (var l in notify.ToArray()) l.onRoomCreated(data);
		}

		/// <summary>A player joins a room: subscribers of that room hear of it.</summary>
		public void JoinRoom(string roomId, string user)
		{
			if (subscribedRooms.Contains(roomId)) foreach (var l in notify.ToArray()) l.onUserJoinedRoom(rooms[roomId], user);
		}

		public void DeleteRoom(string roomId)
		{
			RoomData data;
			if (!rooms.TryGetValue(roomId, out data)) return;
			rooms.Remove(roomId);
			subscribedRooms.Remove(roomId);
			if (LobbySubscribed) foreach (var l in notify.ToArray()) l.onRoomDestroyed(data);
		}
	}
}

namespace com.shephertz.app42.gaming.multiplayer.client.events
{
	public class RoomData
	{
		readonly string id, owner, name;
		public RoomData(string id, string owner, string name) { this.id = id; this.owner = owner; this.name = name; }
		public string getId() { return id; }
		public string getRoomOwner() { return owner; }
		public string getName() { return name; }
	}

	public class LobbyData : RoomData { public LobbyData(string id, string owner, string name) : base(id, owner, name) { } }

	public class LobbyEvent
	{
		readonly LobbyData info; readonly byte result;
		public LobbyEvent(LobbyData info, byte result) { this.info = info; this.result = result; }
		public LobbyData getInfo() { return info; }
		public byte getResult() { return result; }
	}

	public class RoomEvent
	{
		readonly RoomData data; readonly byte result;
		public RoomEvent(RoomData data, byte result) { this.data = data; this.result = result; }
		public RoomData getData() { return data; }
		public byte getResult() { return result; }
	}

	public class LiveRoomInfoEvent { }
	public class ChatEvent { }
	public class UpdateEvent { }
	public class MoveEvent { }
}

namespace com.shephertz.app42.gaming.multiplayer.client.listener
{
	public interface NotifyListener
	{
		void onRoomCreated(RoomData eventObj);
		void onRoomDestroyed(RoomData eventObj);
		void onUserLeftRoom(RoomData eventObj, string username);
		void onUserJoinedRoom(RoomData eventObj, string username);
		void onUserLeftLobby(LobbyData eventObj, string username);
		void onUserJoinedLobby(LobbyData eventObj, string username);
		void onUserPaused(string locid, bool isLobby, string username);
		void onUserResumed(string locid, bool isLobby, string username);
		void onChatReceived(ChatEvent eventObj);
		void onUpdatePeersReceived(UpdateEvent eventObj);
		void onUserChangeRoomProperty(RoomData roomData, string sender, Dictionary<string, object> properties, Dictionary<string, string> lockedPropertiesTable);
		void onPrivateChatReceived(string sender, string message);
		void onMoveCompleted(MoveEvent moveEvent);
		void onGameStarted(string sender, string roomId, string nextTurn);
		void onGameStopped(string sender, string roomId);
		void onPrivateUpdateReceived(string sender, byte[] update, bool fromUdp);
		void onNextTurnRequest(string lastTurn);
	}

	public interface LobbyRequestListener
	{
		void onSubscribeLobbyDone(LobbyEvent eventObj);
		void onJoinLobbyDone(LobbyEvent eventObj);
		void onUnSubscribeLobbyDone(LobbyEvent eventObj);
		void onLeaveLobbyDone(LobbyEvent eventObj);
		void onGetLiveLobbyInfoDone(LiveRoomInfoEvent eventObj);
	}

	public interface RoomRequestListener
	{
		void onSubscribeRoomDone(RoomEvent eventObj);
		void onUnSubscribeRoomDone(RoomEvent eventObj);
		void onJoinRoomDone(RoomEvent eventObj);
		void onLeaveRoomDone(RoomEvent eventObj);
		void onGetLiveRoomInfoDone(LiveRoomInfoEvent eventObj);
		void onSetCustomRoomDataDone(LiveRoomInfoEvent eventObj);
		void onUpdatePropertyDone(LiveRoomInfoEvent lifeLiveRoomInfoEvent);
		void onLockPropertiesDone(byte result);
		void onUnlockPropertiesDone(byte result);
	}
}

// Stand-in for the AppWarp client SDK (com.shephertz.app42.gaming.multiplayer.client): the lobby and the
// rooms (users, properties, chat) kept in memory; every answer and notification reaches the listeners at the
// start of a later frame (UnityEngine.Host.BeforeFrame), as over a network. Nothing leaves the process.
// The other player of a lobby or room is played here too (the Opponent* calls, stand-in only): a test or the
// host's typed commands tell it to join, mark ready, chat or leave, and it does what its own client would do.
using System;
using System.Collections.Generic;
using System.Linq;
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
		class Room { public RoomData data; public List<string> users = new List<string>(); public Dictionary<string, object> properties = new Dictionary<string, object>(); }

		static WarpClient instance;
		readonly List<NotifyListener> notify = new List<NotifyListener>();
		readonly List<LobbyRequestListener> lobby = new List<LobbyRequestListener>();
		readonly List<RoomRequestListener> room = new List<RoomRequestListener>();
		readonly Dictionary<string, Room> rooms = new Dictionary<string, Room>();
		readonly HashSet<string> subscribedRooms = new HashSet<string>();
		List<Action> pending = new List<Action>();
		bool hooked;

		bool LobbySubscribed { get; set; }
		/// <summary>The user this client is connected as, and the room it has joined.</summary>
		string UserName { get; set; }
		string JoinedRoomId { get; set; }
		/// <summary>The other player that the last OpponentJoin named.</summary>
		string Opponent { get; set; }

		public static WarpClient GetInstance() { return instance ?? (instance = new WarpClient()); }

		/// <summary>Stand-in only: a fresh service (tests).</summary>
		public static void Reset() { if (instance != null) UnityEngine.Host.BeforeFrame -= instance.Deliver; instance = null; }

		public void AddNotificationListener(NotifyListener l) { notify.Add(l); }
		public void RemoveNotificationListener(NotifyListener l) { notify.Remove(l); }
		public void AddLobbyRequestListener(LobbyRequestListener l) { lobby.Add(l); }
		public void RemoveLobbyRequestListener(LobbyRequestListener l) { lobby.Remove(l); }
		public void AddRoomRequestListener(RoomRequestListener l) { room.Add(l); }
		public void RemoveRoomRequestListener(RoomRequestListener l) { room.Remove(l); }

		void Later(Action a)
		{
			if (!hooked) { UnityEngine.Host.BeforeFrame += Deliver; hooked = true; }
			pending.Add(a);
		}

		void Deliver()
		{
			var now = pending;
			pending = new List<Action>();
			foreach (Action a in now)
				try { a(); }
				catch (Exception e) { UnityEngine.Debug.LogException(e); }	// a listener's fault is logged, as Unity does, and the others are still answered
		}

		void ToRoom(Action<RoomRequestListener> a) { Later(() => { foreach (var l in room.ToArray()) a(l); }); }

		// a notification that this client hears only when subscribed to the room (or to the lobby)
		void Notify(string roomId, Action<NotifyListener> a)
		{
			Later(() => { if (roomId == null ? LobbySubscribed : subscribedRooms.Contains(roomId)) foreach (var l in notify.ToArray()) a(l); });
		}

		Room Find(string roomId) { Room r; return roomId != null && rooms.TryGetValue(roomId, out r) ? r : null; }

		LiveRoomInfoEvent Info(string roomId)
		{
			Room r = Find(roomId);
			return r == null ? new LiveRoomInfoEvent(WarpResponseResultCode.RESOURCE_NOT_FOUND, new RoomData(roomId, "", roomId), new string[0], new Dictionary<string, object>())
				: new LiveRoomInfoEvent(WarpResponseResultCode.SUCCESS, r.data, r.users.ToArray(), new Dictionary<string, object>(r.properties));
		}

		RoomEvent Event(string roomId)
		{
			Room r = Find(roomId);
			return new RoomEvent(r != null ? r.data : new RoomData(roomId, "", roomId), r != null ? WarpResponseResultCode.SUCCESS : WarpResponseResultCode.RESOURCE_NOT_FOUND);
		}

		/// <summary>
		/// Only stores the name. No connection is made and no onConnectDone reaches a connection
		/// listener, unlike AppWarp, which reports the connect result that way.
		/// </summary>
		public void Connect(string userName) { UserName = userName; }

		public void SubscribeLobby()
		{
			LobbySubscribed = true;
			var e = new LobbyEvent(WarpResponseResultCode.SUCCESS);
			Later(() => { foreach (var l in lobby.ToArray()) l.onSubscribeLobbyDone(e); });
		}

		public void SubscribeRoom(string roomId)
		{
			if (Find(roomId) != null) subscribedRooms.Add(roomId);
			RoomEvent e = Event(roomId);
			ToRoom(l => l.onSubscribeRoomDone(e));
		}

		public void UnsubscribeRoom(string roomId)
		{
			subscribedRooms.Remove(roomId);
			RoomEvent e = Event(roomId);
			ToRoom(l => l.onUnSubscribeRoomDone(e));
		}

		public void JoinRoom(string roomId)
		{
			Room r = Find(roomId);
			if (r != null && UserName != null && !r.users.Contains(UserName))
			{
				r.users.Add(UserName);
				JoinedRoomId = roomId;
				Notify(roomId, l => l.onUserJoinedRoom(r.data, UserName));
			}
			RoomEvent e = Event(roomId);
			ToRoom(l => l.onJoinRoomDone(e));
		}

		public void LeaveRoom(string roomId)
		{
			Room r = Find(roomId);
			RoomEvent e = Event(roomId);
			if (roomId == JoinedRoomId) JoinedRoomId = null;
			if (r != null && r.users.Remove(UserName)) Notify(roomId, l => l.onUserLeftRoom(r.data, UserName));
			ToRoom(l => l.onLeaveRoomDone(e));
		}

		/// <summary>
		/// Gives no onDeleteRoomDone answer, unlike AppWarp, and an unknown id is ignored silently.
		/// Only lobby subscribers hear onRoomDestroyed.
		/// </summary>
		public void DeleteRoom(string roomId)
		{
			Room r = Find(roomId);
			if (r == null) return;
			rooms.Remove(roomId);
			subscribedRooms.Remove(roomId);
			Notify(null, l => l.onRoomDestroyed(r.data));
		}

		public void GetLiveRoomInfo(string roomId)
		{
			LiveRoomInfoEvent e = Info(roomId);
			ToRoom(l => l.onGetLiveRoomInfoDone(e));
		}

		public void UpdateRoomProperties(string roomId, Dictionary<string, object> properties, List<string> removeKeys)
		{
			Update(roomId, UserName, properties, removeKeys);
			LiveRoomInfoEvent e = Info(roomId);
			ToRoom(l => l.onUpdatePropertyDone(e));
		}

		void Update(string roomId, string sender, Dictionary<string, object> properties, IEnumerable<string> removeKeys)
		{
			Room r = Find(roomId);
			if (r == null) return;
			if (properties != null) foreach (var kv in properties) r.properties[kv.Key] = kv.Value;
			if (removeKeys != null) foreach (string key in removeKeys) r.properties.Remove(key);
			var all = new Dictionary<string, object>(r.properties);
			Notify(roomId, l => l.onUserChangeRoomProperty(r.data, sender, all, new Dictionary<string, string>()));
		}

		public void SendChat(string message) { Chat(JoinedRoomId, UserName, message); }

		void Chat(string roomId, string sender, string message)
		{
			if (Find(roomId) == null) return;
			var e = new ChatEvent(sender, message, WarpResponseResultCode.SUCCESS);
			Notify(roomId, l => l.onChatReceived(e));
		}

		// ---- the other player (stand-in only) ----

		Room OpponentRoom() { return rooms.Values.FirstOrDefault(r => r.users.Contains(Opponent)); }

		/// <summary>The other player comes: into the room this client has joined (the second seat), or else into the
		/// lobby with a room of its own (the host's seat), its seat's properties set as its client sets them.</summary>
		public void OpponentJoin(string name)
		{
			Opponent = name;
			Room r = Find(JoinedRoomId);
			bool host = r == null;
			if (host)
			{
				r = new Room { data = new RoomData("room-" + name, name, name) };
				rooms[r.data.getId()] = r;
				Notify(null, l => l.onRoomCreated(r.data));
			}
			r.users.Add(name);
			if (!host) Notify(r.data.getId(), l => l.onUserJoinedRoom(r.data, name));
			var doc = App42.DocumentStore.ByKeyValue("game_db", "players", "uid", name).FirstOrDefault();
			var player = doc == null ? new Newtonsoft.Json.Linq.JObject() : Newtonsoft.Json.Linq.JObject.Parse(doc.jsonDoc);
			string n = host ? "1" : "2", playerName = (string)player["name"];
			Update(r.data.getId(), name, new Dictionary<string, object>
			{
				{ "id" + n, doc == null ? name : doc.docId }, { "name" + n, playerName == null ? name : System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(playerName)) },
				{ "avater" + n, "t1-undead-zombie-goon" }, { "level" + n, (int?)player["lvl"] ?? 1 }, { "ready" + n, false }, { "host" + n, host }, { "uname" + n, name },
			}, null);
		}

		/// <summary>The other player marks its seat ready (or not).</summary>
		public void OpponentReady(bool ready)
		{
			Room r = OpponentRoom();
			if (r == null) return;
			string n = Equals(r.properties.ContainsKey("uname1") ? r.properties["uname1"] : null, Opponent) ? "1" : "2";
			Update(r.data.getId(), Opponent, new Dictionary<string, object> { { "ready" + n, ready } }, null);
		}

		/// <summary>The other player sends a chat message (its moves in a battle) to its room.</summary>
		public void OpponentChat(string message)
		{
			Room r = OpponentRoom();
			if (r != null) Chat(r.data.getId(), Opponent, message);
		}

		/// <summary>The other player goes: it leaves the room it shares, or its own room is destroyed.</summary>
		public void OpponentLeave()
		{
			Room r = OpponentRoom();
			if (r == null) return;
			r.users.Remove(Opponent);
			if (r.users.Count == 0) DeleteRoom(r.data.getId());
			else Notify(r.data.getId(), l => l.onUserLeftRoom(r.data, Opponent));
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
		readonly byte result;
		public LobbyEvent(byte result) { this.result = result; }
		public byte getResult() { return result; }
	}

	public class RoomEvent
	{
		readonly RoomData data; readonly byte result;
		public RoomEvent(RoomData data, byte result) { this.data = data; this.result = result; }
		public RoomData getData() { return data; }
		public byte getResult() { return result; }
	}

	public class LiveRoomInfoEvent
	{
		readonly byte result; readonly RoomData data; readonly string[] users; readonly Dictionary<string, object> properties;
		public LiveRoomInfoEvent(byte result, RoomData data, string[] users, Dictionary<string, object> properties) { this.result = result; this.data = data; this.users = users; this.properties = properties; }
		public byte getResult() { return result; }
		public RoomData getData() { return data; }
		public string[] getJoinedUsers() { return users; }
		public Dictionary<string, object> getProperties() { return properties; }
		/// <summary>
		/// Always empty in this stub, unlike AppWarp, which returns the room's custom data.
		/// </summary>
		public string getCustomData() { return string.Empty; }
	}

	public class ChatEvent
	{
		readonly string sender, message; readonly byte result;
		public ChatEvent(string sender, string message, byte result) { this.sender = sender; this.message = message; this.result = result; }
		public string getSender() { return sender; }
		public string getMessage() { return message; }
		public byte getResult() { return result; }
	}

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

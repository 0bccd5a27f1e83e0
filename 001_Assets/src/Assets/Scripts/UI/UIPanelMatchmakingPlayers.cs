/*
 * Shows the two players of one matchmaking room, host in avatar player1 and guest in player2, and
 * keeps both clients in step through AppWarp room properties. initWithRoomIdAndCurrentPlayer
 * stores the room and players, subscribes to join, leave and property events, then asks for live
 * room info; a guest answers by writing its own data next to the host's and pushing the merged
 * properties. Every property update rebuilds both players, refreshes the avatars and starts a
 * five-second countdown once both are ready. Update drives that countdown, whose end sends a PvA
 * request and loads the battle scene as PvP. CloseThis, the leave handler and the back button
 * detach handlers and reset state.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Saga.Common;

public class UIPanelMatchmakingPlayers : PanelDialog
{
    /// <summary>
    /// Slot 1 always shows the host and slot 2 the guest, because setPlayerData picks the avatar
    /// from its host flag.
    /// </summary>
    public UIPanelMatchmakingPlayerAvatar player1;
    public UIPanelMatchmakingPlayerAvatar player2;
    public Text textVs; // countdown textVs
    /// <summary>
    /// currentPlayer is the local user and otherPlayer the opponent; the name and id lookups search
    /// only these two.
    /// </summary>
    PlayerData currentPlayer;
    PlayerData otherPlayer;
    string selectedRoomId;

    public override void OnOpenned()
    {
        base.OnOpenned();
    }

    /// <summary>
    /// Only the properties handler is removed here; the join, leave and live-info handlers are
    /// detached in CloseThis.
    /// </summary>
    public override void OnClosed()
    {
        AppWarpConnection.Instance.OnUserUpdatedProperties -= OnUserChangedRoomProperties;
        base.OnClosed();
    }

    /// <summary>
    /// Returns null when neither tracked player carries the connected user name.
    /// </summary>
    PlayerData getOwnPlayerData()
    {
        return getPlayerDataByName(AppWarpConnection.Instance.connectedUserName);
    }

    public void initWithRoomIdAndCurrentPlayer(string roomId, PlayerData currentPlayer, PlayerData selectedPlayer)
    {
        // Removing each handler before adding it keeps a second init from attaching it twice.
        AppWarpConnection.Instance.OnUserUpdatedProperties -= OnUserChangedRoomProperties;
        AppWarpConnection.Instance.OnUserUpdatedProperties += OnUserChangedRoomProperties;

        AppWarpConnection.Instance.OnUserJoinedRoom -= Instance_OnUserJoinedRoom;
        AppWarpConnection.Instance.OnUserJoinedRoom += Instance_OnUserJoinedRoom;

        AppWarpConnection.Instance.OnUserLeftRoom   -= Instance_OnUserLeftRoom;
        AppWarpConnection.Instance.OnUserLeftRoom   += Instance_OnUserLeftRoom;

        this.currentPlayer = currentPlayer;
        this.otherPlayer   = selectedPlayer;
        this.selectedRoomId = roomId;

        AppWarpConnection.Instance.GetLiveRoomInfo(roomId, Instance_OnGetLiveRoomInfoDone);
    }

    /// <summary>
    /// The host shows itself in slot 1 and clears slot 2 without reading the properties. The guest
    /// reads the host from the slot-1 keys, writes its own data into the same dictionary as slot 2,
    /// shows both and pushes the merged dictionary, so the host learns of it through
    /// OnUserChangedRoomProperties. Without an "id1" key it only logs an error. This runs again on
    /// every join by another user.
    /// </summary>
    private void Instance_OnGetLiveRoomInfoDone(bool success, string roomId, string roomName, string roomOwner, string customData, string[] joinedUsers, Dictionary<string, object> properties)
    {
        AppWarpConnection.Instance.OnGetLiveRoomInfoDone -= Instance_OnGetLiveRoomInfoDone;

        if (currentPlayer.isHost)
        {
            Debug.LogFormat("HOST - Got room info: \n {0}", propertiesToString(properties));

            setPlayerData(true, currentPlayer);
            setPlayerData(false, null);
        }
        else
        {
            Debug.LogFormat("ENEMY - Got room info: \n {0}", propertiesToString(properties));

            otherPlayer = new PlayerData();

            if (properties.ContainsKey("id1"))
            {
                otherPlayer.getProperties(properties, true);
                // The guest's avatar and user name are overwritten before it is written into the
                // properties.
                currentPlayer.playerAvatar = "t1-undead-zombie-goon";
                currentPlayer.userName = AppWarpConnection.Instance.connectedUserName;
                currentPlayer.setProperties(ref properties, false);

                setPlayerData(true, otherPlayer);
                setPlayerData(false, currentPlayer);

                AppWarpConnection.Instance.UpdateRoomProperties(roomId, properties, null, null);
            }
            else
            {
                GameConsole.LogError("No host info found!");
            }
        }
    }

    /// <summary>
    /// Only users tracked as current or other are handled, and any running countdown stops. Either
    /// way the local user stays in slot 1, unready, and a blank opponent fills slot 2.
    /// </summary>
    private void Instance_OnUserLeftRoom(string roomId, string userName)
    {
        PlayerData userData = getPlayerDataByName(userName);
        if (userData != null)
        {
            stopCounter();
            if (userData.isHost)
            {
                Debug.LogFormat("HOST {0} LEFT ROOM", userName);
                Dictionary<string, object> properties = new Dictionary<string, object>();

                // The leaving user is the opponent here, so the lookup by connected name finds the
                // local user.
                currentPlayer = getOwnPlayerData();
                currentPlayer.isReady = false;
                // The guest takes over as host when the host leaves.
                currentPlayer.isHost  = true;
                setPlayerData(true, currentPlayer);

                currentPlayer.setProperties(ref properties, true);
                otherPlayer = new PlayerData();
                otherPlayer.setProperties(ref properties, false);

                setPlayerData(false, null);

                Debug.LogFormat("User {0} is changing room properties to: \n{1}", currentPlayer.playerName, propertiesToString(properties));
                // The update also lists the slot-2 keys for removal from the room.
                AppWarpConnection.Instance.UpdateRoomProperties(selectedRoomId, properties, new List<string>() { "id2", "name2", "avater2", "level2", "ready2", "host2", "uname2" }, null);
            }
            else
            {
                Debug.LogFormat("OPPONENT {0} LEFT ROOM", userName);
                Dictionary<string, object> properties = new Dictionary<string, object>();

                currentPlayer = getOwnPlayerData();
                currentPlayer.isReady = false;
                setPlayerData(true, currentPlayer);

                currentPlayer.setProperties(ref properties, true);
                otherPlayer = new PlayerData();
                otherPlayer.setProperties(ref properties, false);

                setPlayerData(false, null);

                Debug.LogFormat("User {0} is changing room properties to: \n{1}", currentPlayer.playerName, propertiesToString(properties));
                AppWarpConnection.Instance.UpdateRoomProperties(selectedRoomId, properties, new List<string>() { "id2", "name2", "avater2", "level2", "ready2", "host2", "uname2" }, null);
            }
        }
        else if (currentPlayer.userName == userName)
        {
            CloseThis();
        }
    }

    /// <summary>
    /// When someone else joins, the live room info is fetched again so
    /// Instance_OnGetLiveRoomInfoDone reruns: the host clears slot 2 and the guest pushes its
    /// slot-2 data.
    /// </summary>
    private void Instance_OnUserJoinedRoom(string roomId, string userName)
    {
        PlayerData ownPlayer = getOwnPlayerData();
        if (ownPlayer != null && ownPlayer.userName != userName)
        {
            Debug.LogFormat("Enemy {0} joined", userName);
            AppWarpConnection.Instance.GetLiveRoomInfo(roomId, Instance_OnGetLiveRoomInfoDone);
        }
        else
        {
            Debug.Log("You joined!");
        }
    }

    /// <summary>
    /// One indented line per entry, for logging; {"ready1": true} gives "    'ready1' = 'True'"
    /// plus a newline, and an empty dictionary gives an empty string.
    /// </summary>
    public static string propertiesToString(Dictionary<string, object> properties)
    {
        string s = string.Empty;
        foreach (var pair in properties)
        {
            s += string.Format("    '{0}' = '{1}'\n", pair.Key, pair.Value);
        }
        return s;
    }

    /// <summary>
    /// Both players are rebuilt from the dictionary passed in. The local user is found by comparing
    /// its playerId with slot 1; otherwise it is taken to be slot 2. With no "id1" key the panel
    /// closes.
    /// </summary>
    private void OnUserChangedRoomProperties(string roomId, string userName, Dictionary<string, object> properties)
    {
        Debug.LogFormat("User {0} changed room properties to: \n{1}", userName, propertiesToString(properties));
        if (properties.ContainsKey("id1"))
        {
            PlayerData p1 = new PlayerData();
            p1.getProperties(properties, true);

            PlayerData p2 = new PlayerData();
            p2.getProperties(properties, false);
            // A slot-2 user name of a single space marks an empty slot, so blank data is used
            // instead.
            if (p2.userName == " ") p2 = new PlayerData();

            PlayerData our = getOwnPlayerData();
            if (our.playerId == p1.playerId)
            {
                currentPlayer = p1;
                otherPlayer = p2;
            }
            else
            {
                currentPlayer = p2;
                otherPlayer = p1;
            }
        }
        else
        {
            CloseThis();
            return;
        }

        setPlayerData(true, currentPlayer.isHost    ? currentPlayer : otherPlayer);
        setPlayerData(false, currentPlayer.isHost ? otherPlayer   : currentPlayer);

        // The sender's ready toggle is set again on the avatar its host flag selects.
        PlayerData playerData = getPlayerDataByName(userName);
        if (playerData != null)
        {
            if (playerData.isHost)
            {
                player1.setReady(playerData.isReady);
            }
            else
            {
                player2.setReady(playerData.isReady);
            }
        }

        // The countdown starts only when both players report ready; startCounter ignores calls
        // while it runs.
        if (currentPlayer != null && otherPlayer != null && currentPlayer.isReady && otherPlayer.isReady)
        {
            startCounter();
        }
    }

    bool isCounting;
    float timeToCountElapsed;
    /// <summary>
    /// Countdown length in seconds.
    /// </summary>
    float timeToCountTotal = 5.0f;

    void startCounter()
    {
        if (!isCounting)
        {
            isCounting = true;
            timeToCountElapsed = 0.0f;
            // The full length shows at once, before the first Update.
            textVs.text = Mathf.RoundToInt(timeToCountTotal).ToString();
        }
    }

    void stopCounter()
    {
        if (isCounting)
        {
            isCounting = false;
            textVs.text = "VS";
        }
    }

    void updateCounter()
    {
        if (isCounting)
        {
            // Unscaled time keeps the countdown running when the time scale is changed.
            timeToCountElapsed += Time.unscaledDeltaTime;
            // Adding 0.49 before rounding shows the whole seconds left, rounded up: after 0.6 s,
            // 4.4 + 0.49 = 4.89 shows 5; after 1.2 s, 3.8 + 0.49 = 4.29 shows 4.
            textVs.text = Mathf.RoundToInt(timeToCountTotal - timeToCountElapsed + 0.49f).ToString();
            if (timeToCountElapsed >= timeToCountTotal)
            {
                // The flag is cleared first so OnCounterDone fires once per countdown.
                isCounting = false;
                OnCounterDone();
            }
        }
    }

    /// <summary>
    /// Both ready toggles are locked and the panel closes before the PvA request is sent with both
    /// player ids; the response's battle info goes to OnRequestPvABattleFinished.
    /// </summary>
    public void OnCounterDone()
    {
        player1.toggleReady.interactable = false;
        player2.toggleReady.interactable = false;
        CloseThis(false);

        ALTEVEL.UnifiedRequest.Instance.AppendRequest(ALTEVEL.RequestMode.PVA);
        ALTEVEL.UnifiedRequest.Instance.AppendInputField(ALTEVEL.InputParam.PlayerID, currentPlayer.playerId);
        ALTEVEL.UnifiedRequest.Instance.AppendInputField(ALTEVEL.InputParam.TargetPlayerID, otherPlayer.playerId);
        ALTEVEL.UnifiedRequest.Instance.Send((output)=>{
            OnRequestPvABattleFinished(output.PVA.battleInfo);
        });
    }

    public override void Update()
    {
        base.Update();
        updateCounter();
    }

    /// <summary>
    /// Unwraps a RequestPvABattleInfo result and hands it to the BattleInfo overload.
    /// </summary>
    void OnRequestPvABattleFinished(SagaRequest request)
    {
        var battleInfo = (request as RequestPvABattleInfo).Result;
        OnRequestPvABattleFinished(battleInfo);
    }

    /// <summary>
    /// A null battle info does nothing. pvpData always lists the host first, whichever side is
    /// local, matching the slot order.
    /// </summary>
    void OnRequestPvABattleFinished(BattleInfo binfo)
    {
        if (binfo != null)
        {
            binfo.mode = Saga.Common.BattleMode.PVP;
            if (currentPlayer.isHost)
            {
                binfo.pvpData = new PlayerData[] { currentPlayer, otherPlayer };
            }
            else
            {
                binfo.pvpData = new PlayerData[] { otherPlayer, currentPlayer };
            }

            Debug.LogWarningFormat("Request pva done: {0} vs {1}", binfo.PlayerId, binfo.EnemyId);
            SceneManager.sharedManager.changeSceneAsync(SceneIDs.PVE, binfo);
        }
    }

    /// <summary>
    /// The last argument marks the avatar as the local user's by comparing user names with
    /// currentPlayer. Null data clears the slot: no id, name or avatar, level 0, not ready.
    /// </summary>
    void setPlayerData(bool host, PlayerData playerData)
    {
        UIPanelMatchmakingPlayerAvatar playerAvatar = host ?  player1 : player2;
        if (playerData != null)
        {
            playerAvatar.initWithPlayer(playerData.playerId, playerData.playerName, playerData.playerAvatar, playerData.playerLevel, currentPlayer.userName == playerData.userName);
            playerAvatar.setReady(playerData.isReady);
        }
        else
        {
            playerAvatar.initWithPlayer(null, null, null, 0, false);
            playerAvatar.setReady(false);
        }
    }

    /// <summary>
    /// currentPlayer is checked first; null when neither player has the id.
    /// </summary>
    PlayerData getPlayerDataById(string id)
    {
        if (currentPlayer != null && currentPlayer.playerId == id)
        {
            return currentPlayer;
        }
        if (otherPlayer != null && otherPlayer.playerId == id)
        {
            return otherPlayer;
        }
        return null;
    }

    PlayerData getPlayerDataByName(string name)
    {
        if (currentPlayer != null && currentPlayer.userName == name)
        {
            return currentPlayer;
        }
        if (otherPlayer != null && otherPlayer.userName == name)
        {
            return otherPlayer;
        }
        return null;
    }

    /// <summary>
    /// Only the local player's toggle sends an update, with just its own ready key: ready1 for the
    /// host, ready2 for the guest. The room then reports the change back through
    /// OnUserChangedRoomProperties.
    /// </summary>
    public void OnReadyChanged(UIPanelMatchmakingPlayerAvatar item, bool value)
    {
        var playerData = getPlayerDataById(item.playerId);
        if (playerData != null && playerData == currentPlayer)
        {
            Dictionary<string, object> properties = new Dictionary<string, object>();
            if (currentPlayer.isHost)
            {
                properties["ready1"] = value;
            }
            else
            {
                properties["ready2"] = value;
            }
            AppWarpConnection.Instance.UpdateRoomProperties(selectedRoomId, properties, null, null);
        }
    }

    /// <summary>
    /// Closes the "popUpVersus" dialogs and detaches all four room handlers.
    /// </summary>
    public void CloseThis(bool clear = true)
    {
        PanelManager.closeAllDialogs("popUpVersus");
        AppWarpConnection.Instance.OnUserUpdatedProperties -= OnUserChangedRoomProperties;
        AppWarpConnection.Instance.OnUserJoinedRoom -= Instance_OnUserJoinedRoom;
        AppWarpConnection.Instance.OnUserLeftRoom -= Instance_OnUserLeftRoom;
        AppWarpConnection.Instance.OnGetLiveRoomInfoDone -= Instance_OnGetLiveRoomInfoDone;
    }

    /// <summary>
    /// Both players need a non-empty playerId.
    /// </summary>
    public bool HasBothPlayers()
    {
        if (currentPlayer == null || string.IsNullOrEmpty(currentPlayer.playerId)) return false;
        if (otherPlayer == null || string.IsNullOrEmpty(otherPlayer.playerId))     return false;

        return true;
    }

    /// <summary>
    /// The room id and whether both players were present are read before unsubscribing and leaving,
    /// and the tracked players are then reset to blank data.
    /// </summary>
    public void OnButtonBack()
    {
        if (AppWarpConnection.Instance.IsJoined)
        {
            var toDestroyRoomId = AppWarpConnection.Instance.joinedRoomId;
            bool hadBothPlayers = HasBothPlayers();
            AppWarpConnection.Instance.UnsubscribeRoom(AppWarpConnection.Instance.joinedRoomId, null);
            AppWarpConnection.Instance.LeaveRoom(AppWarpConnection.Instance.joinedRoomId, null);

            currentPlayer = new PlayerData();
            otherPlayer = new PlayerData();

            // A room without an opponent is destroyed; one that had both players is only left.
            if (!hadBothPlayers)
            {
                AppWarpConnection.Instance.DestroyRoom(toDestroyRoomId, null);
            }
        }
        // The panel closes even when no room was joined.
        CloseThis();
    }
}

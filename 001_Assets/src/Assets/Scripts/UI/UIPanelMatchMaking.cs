/*
 * Matchmaking dialog that keeps one spawned UIPvPPlayerItem per visible remote player, keyed by
 * player id. Appear and disappear calls add and remove entries. OnPushedAttack raises
 * OnPushedInvadeEvent with the local and target ids. OnRoomSelected joins the chosen room and
 * hands off to the versus panel.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class UIPanelMatchMaking : PanelDialog {
    public UISpawner spawnerPlayers;
    public UIPanelMatchmakingPlayers panelPlayers;

    Dictionary<string, UIPvPPlayerItem> playerItems = new Dictionary<string, UIPvPPlayerItem>();
    public delegate void OnPushedInvadeDelegate(string invaderUserName, string targetUserName);
    public event OnPushedInvadeDelegate OnPushedInvadeEvent;



    public override void OnOpenned() {
        base.OnOpenned();
    }

    public override void OnClosed() {
        base.OnClosed();
    }

    public void OnPlayerAppeared(string pid, string playerName, string avatarUrl, int playerLevel) {
        // The local player gets no item. A repeated id makes Dictionary.Add throw after the item
        // has already been spawned.
        if(pid != (string)PlayerInfo.sharedInstance.playerId) {
            UIPvPPlayerItem item = spawnerPlayers.spawn<UIPvPPlayerItem>(true);
            item.init(pid, playerName, playerLevel, avatarUrl);

            playerItems.Add(pid, item);
        }
    }

    public void OnPlayerDisappeared(string pid) {
        // Unknown ids are ignored.
        if(playerItems.ContainsKey(pid)) {
            spawnerPlayers.remove(playerItems[pid].gameObject);
            playerItems.Remove(pid);
        }
    }

    public void OnPushedAttack(string pid) {
        Debug.LogError("OnPushedAttack " + pid);
        if(OnPushedInvadeEvent != null) {
            OnPushedInvadeEvent(PlayerInfo.sharedInstance.playerId.ToString(), pid);
        }
    }

    public void OnRoomSelected(UIPanelMatchmakingPlayerItem item) {
        // host is filled from the room item's properties, and me from the local player's id, name
        // and top-menu level.
        PlayerData host = new PlayerData(), me = new PlayerData();
        host.getProperties(item.properties, true);
        me.playerId = PlayerInfo.sharedInstance.playerId.ToString();
        me.playerName = PlayerInfo.sharedInstance.userName;
        me.playerLevel = AETopMenu.self.Info.level;
        // Hides this dialog, joins the room, shows the versus popup, then sets up the players
        // panel with both player records.
        hideDialog();
        AppWarpConnection.Instance.JoinRoom(item.RoomId);
        PanelManager.showAllDialogs("popUpVersus");
        panelPlayers.initWithRoomIdAndCurrentPlayer(item.RoomId, me, host);
    }


}

/*
 * Two matchmaking UI rows. One is a player slot that shows a player's name, level, avatar and
 * ready toggle. The other is a room row that keeps a room's id and properties and reports a click
 * to its UIPanelMatchMaking.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Saga.Common;

public class UIPanelMatchmakingPlayerAvatar : MonoBehaviour
{
    public Text      textDesc;
    public Image     imageAvatar;
    public Toggle   toggleReady;
    public bool sendReadyEvent = true;
    public Sprite spriteAvatarUnknown;

    [HideInInspector]
    public string      playerId;

    [HideInInspector]
    public string    playerName;

    [HideInInspector]
    public string  playerAvatar;

    [HideInInspector]
    public int       playerLevel;
    private bool isr;

    public void initWithPlayer(string playerId, string playerName, string playerAvatar, int playerLevel, bool isCurrent)
    {
        this.playerId = playerId;
        this.playerName = playerName;
        this.playerAvatar  = playerAvatar;
        this.playerLevel = playerLevel;

        // Only the current player's own slot lets the ready toggle be clicked.
        toggleReady.interactable = isCurrent;

        // An empty id marks a free slot, shown as "Searching..." with the unknown avatar.
        if (string.IsNullOrEmpty(playerId))
        {
            Debug.Log("Resetting player item ...");
            textDesc.text   = "Searching...";
            imageAvatar.sprite = spriteAvatarUnknown;
        }
        else
        {
            Debug.LogFormat("Initializing player item for {0}...", playerName);
            // Puts the name on the first line and a smaller white "Level N" under it using Unity
            // rich-text tags; the avatar is looked up by name in the monsters-thumbnails sprite
            // manager, falling back to the unknown sprite.
            textDesc.text   = string.Format("{0}\n<size=15><color=white>Level {1}</color></size>", playerName, playerLevel);
            imageAvatar.sprite = SpriteManager.findManagerByNameOrAdd("monsters-thumbnails").findSpriteByName(playerAvatar, spriteAvatarUnknown);
        }
    }

    public void setReady(bool ready)
    {
        // Records the state and mirrors it on the toggle.
        this.isr = ready;
        if (ready)
        {
            toggleReady.isOn = true;
        }
        else
        {
            toggleReady.isOn = false;
        }
    }

    public void OnToggleChanged()
    {
        // Slots with sendReadyEvent off do not report toggle changes; otherwise the nearest parent
        // UIPanelMatchmakingPlayers is told the new state.
        if (sendReadyEvent)
        {
            UIPanelMatchmakingPlayers panelMatchmakingPlayers = GetComponentInParent<UIPanelMatchmakingPlayers>();
            panelMatchmakingPlayers.OnReadyChanged(this, toggleReady.isOn);
        }
    }
}

public class UIPanelMatchmakingPlayerItem : MonoBehaviour
{
    public Text      textRoomName;
    public Text      textRoomOwner;
    public Image     imageRoomAvatar;
    public Button    buttonChallenge;

    public UIPanelMatchMaking panel;
    public Dictionary<string, object> properties;

    public string  RoomId = System.String.Empty;

    public void init(string roomId, string roomName, string roomOwner, Dictionary<string, object> properties)
    {
        RoomId = roomId;
        this.properties = properties;

        textRoomName.text = roomName;
        textRoomOwner.text = roomOwner;
    }

	void Start ()
    {
	
	}

    void Update()
    {

    }

    /// <summary>
    /// Hands this row, with its RoomId and properties, to the panel that owns it.
    /// </summary>
    public void OnPushed()
    {
        panel.OnRoomSelected(this);
    }
}

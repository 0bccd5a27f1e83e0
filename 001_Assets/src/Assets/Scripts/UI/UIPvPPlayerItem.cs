/*
 * One row in the matchmaking list showing a player's name and level, which passes its id back to
 * the panel when invade is pressed.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPvPPlayerItem : MonoBehaviour {
    public UIPanelMatchMaking panelMatchMaking;
    public Text textPlayerName;
    public Text textPlayerLevel;
    public Button buttonInvade;
    public Image imageThumbnail;

    public string playerId = string.Empty;
    
    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// init does not set panelMatchMaking, so it must be assigned beforehand.
    /// </summary>
    public void OnPushedInvade() {
        panelMatchMaking.OnPushedAttack(playerId);
    }

    public void init(string pid, string userName, int level, string icon) {
        playerId = pid;
        textPlayerName.text = userName;
        // Uses rich-text color tags, so level 7 renders as LVL followed by a red 7.
        textPlayerLevel.text = string.Format("LVL <color={0}>{1}</color>", "red", level);
    }
}

/*
 * One row of the replay list: a click opens the locally saved battle directly when savedBattleInfo
 * is set, otherwise asks the owning panel to fetch the battle by its description, and OnRemove
 * asks the panel to delete it.
 */
using Saga.Database;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


public class UIReplay : MonoBehaviour, IPointerClickHandler
{
    public Text textTitle;
    public UIPanelLoadReplay.BattleInfoDesc battleInfo;
    public BattleInfo               savedBattleInfo;
    public UIPanelLoadReplay panelReplay;

    // Use this for initialization
    void Start ()
    {
	
	}
	
	// Update is called once per frame
	void Update ()
    {
	}

    public void OnPointerClick(PointerEventData eventData)
    {
        if (savedBattleInfo != null)
        {
            panelReplay.openReplayFinal(savedBattleInfo);
        }
        else
        {
            panelReplay.openReplay(battleInfo);
        }
    }

    public void OnRemove()
    {
        panelReplay.removeReplay(this);
    }
}

/*
 * Drives one button of the fast menu. Each instance adds itself to a shared static list on Awake
 * and leaves it on destroy, so GetByAction can find the live button for an action. SetAction picks
 * the icon sprite and localized label for the action. Pressing tints the icon grey, releasing
 * turns it back to white, and a click passes the stored action to FastMenu.self.
 */
using UnityEngine;
using System.Collections.Generic;
using TMPro;

public class FastMenuButton : ALTEVEL.Button
{
    public Action action;
    public tk2dBaseSprite glow;

    private tk2dBaseSprite icon;
    private TextMeshPro label;
	

    public enum Action
    {
        Squad,
        Inventory,
        City,
        Settings,
        Teleport,
        Leave,
        Map,
        ShowCityCategoryButtons,
        LeaveQuestComplete,
        /// <summary>
        /// QuestComplete has the same value as LeaveQuestComplete, so both names compare equal and
        /// reach the same case in SetAction.
        /// </summary>
        QuestComplete = LeaveQuestComplete
    }

    /// <summary>
    /// Shared by all instances; it holds only buttons whose Awake has run and whose OnDestroy has
    /// not.
    /// </summary>
    static List<FastMenuButton> bts = new List<FastMenuButton>();

    /// <summary>
    /// Linear scan that returns the first registered button with a matching action, or null if none
    /// matches. If two buttons share an action, the one registered earliest wins.
    /// </summary>
    public static FastMenuButton GetByAction(Action action)
    {
        foreach (var bt in bts)
        {
            if (bt.action == action)
            {
                return bt;
            }
        }

        return null; 
    }





    /// <summary>
    /// Expects child objects named icon and txt, carrying a tk2d sprite and a TextMeshPro, and an
    /// assigned glow. If any of them is missing, these lookups throw before the button is
    /// registered.
    /// </summary>
    protected override void Awake()
    {
        icon = transform.FindChild("icon").GetComponent<tk2dBaseSprite>();
        label = transform.FindChild("txt").GetComponent<TextMeshPro>();

        glow.gameObject.SetActive(false);
        base.Awake();
        bts.Add(this);
        
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        bts.Remove(this);
    }

    protected override void OnDown()
    {
        base.OnDown();
        // Fades the icon tint to grey over 0.15 seconds while the button is held; OnUp fades it
        // back to white.
        ALTEVEL.Tween.Create(icon.transform, ALTEVEL.TweenParam.tk2dSpriteColor, 0.15f).RangeEnd(Color.grey).LerpMode(ALTEVEL.TweenMode.Smooth).Start();
    }

    protected override void OnUp()
    {
        base.OnUp();
        ALTEVEL.Tween.Create(icon.transform, ALTEVEL.TweenParam.tk2dSpriteColor, 0.15f).RangeEnd(Color.white).LerpMode(ALTEVEL.TweenMode.Smooth).Start();
    }

    protected override void OnClick()
    {
        base.OnClick();
        // Relies on FastMenu.self being set, since the menu decides what the action does.
        FastMenu.self.ButtonClick(action);
    }

    protected override void OnToogleActive(bool active)
    {
        base.OnToogleActive(active);
        // Inactive buttons dim the background and icon to 50% grey, while the label keeps its
        // white colour and only has its alpha halved.
        GetComponent<tk2dBaseSprite>().color = active ? Color.white : new Color(0.5f, 0.5f, 0.5f, 1);
        icon.color = active ? Color.white : new Color(0.5f, 0.5f, 0.5f, 1);
        label.color = active ? Color.white : new Color(1,1,1, 0.5f);

    }

    /// <summary>
    /// Stores the action before the switch, so GetByAction reflects it at once. QuestComplete falls
    /// into the LeaveQuestComplete case, and Active is applied last, after the visuals are set.
    /// </summary>
    public void SetAction(Action action, bool active = true)
    {
        this.action = action;
        switch (action)
        {
            case FastMenuButton.Action.City:
                icon.SetSprite("a029");
                label.text = LocalLang.findTextWithStringId("fast_menu_city");
                break;
            case FastMenuButton.Action.Inventory:
                icon.SetSprite("a112");
                label.text = LocalLang.findTextWithStringId("fast_menu_inventory");
                // Shows the new-equipment counter next to this button only when
                // NewEquipmentManager reports items; for example, 3 items shows 3 and 0 hides the
                // counter.
                var rn =RedNotifier.FindByID("new_equipment");
                if (NewEquipmentManager.Instance.ItemsCount != 0)
                {
                    rn.gameObject.SetActive(true);
                    rn.AnimateNumber(NewEquipmentManager.Instance.ItemsCount);
                    rn.GetComponent<StickToRenderer>().target = GetComponent<Renderer>();
                    
                }
                else
                {
                    rn.gameObject.SetActive(false);
                }
                break;
            case FastMenuButton.Action.Leave:
                icon.SetSprite("a091");
                label.text = LocalLang.findTextWithStringId("fast_menu_back");
                break;
            case FastMenuButton.Action.Settings:
                icon.SetSprite("a028");
                label.text = LocalLang.findTextWithStringId("fast_menu_settings");
                break;
            case FastMenuButton.Action.Squad:
                icon.SetSprite("a031");
                label.text = LocalLang.findTextWithStringId("fast_menu_squad");
                
                break;
            case FastMenuButton.Action.Teleport:
                icon.SetSprite("a104");
                label.text = LocalLang.findTextWithStringId("fast_menu_teleport");
                // Shows the teleport tooltip only the first time, because the preference flag is
                // set before the tooltip is shown and later calls skip it.
                if (!UserPrefs.GetBoolWithKey(UserPrefsKey.key_tooltip_teleport))
                {
                    UserPrefs.SetBoolWithKey(UserPrefsKey.key_tooltip_teleport, true);
                    TutorialBehaviour.self.ShowTeleportToolTip(trans);

                }
               
                break;
            case FastMenuButton.Action.Map:
                icon.SetSprite("a033");
                label.text = LocalLang.findTextWithStringId("fast_menu_map");
                break;
            case FastMenuButton.Action.ShowCityCategoryButtons:
                icon.SetSprite("a139");
                label.text = LocalLang.findTextWithStringId("fast_menu_rooms");
                	
                break;
            case FastMenuButton.Action.LeaveQuestComplete:
                icon.SetSprite("a137");
                // Clones the icon as a glow layer under the same parent, 0.001 units further along
                // -z. It then pulses the glow from transparent to opaque yellow and back, 2
                // seconds each way.
                var glw = (Instantiate<tk2dBaseSprite>(icon) as tk2dSprite);
                glw.transform.parent = icon.transform.parent;
                glw.transform.position = icon.transform.position + Vector3.back * 0.001f;

                glw.SetSprite("a138");
                var c = new Color(1, 1, 0);
                c.a = 0;
                glw.color = c;
                ALTEVEL.Tween.Create(glw.transform, ALTEVEL.TweenParam.tk2dSpriteColor, 2f).
                    RangeEnd(new Color(1, 1, 0)).
                    WrapMode(ALTEVEL.TweenWrapMode.PingPong).
                    LerpMode(ALTEVEL.TweenMode.SlowStartEnd).
                    SetID("leave_quest_complete_glow").
                    Start();
                label.text = LocalLang.findTextWithStringId("fast_menu_leave_quest_complete");
                break;
        }
                    Active = active;
    }
}

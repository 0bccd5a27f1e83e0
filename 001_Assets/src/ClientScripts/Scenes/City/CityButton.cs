/*
 * Button that, after the base click handling, passes its inspector-set action to
 * SceneCity.self.ButtonClick on every click.
 */
using System;
using ALTEVEL;
using UnityEngine;

public class CityButton : Button
{

    public Action action;

    /// <summary>
    /// Unity stores serialized enum fields by their underlying value, so inserting a member earlier
    /// in the list shifts what saved objects refer to.
    /// </summary>
    [Serializable]
    public enum Action
    {
        Auction,
        Blacksmith,
        EventLog,
        Guilds,
        Lottey,
        Lore,
        Map,
        Shop,
        Tavern,
        Training,
        Vault,
        TeleportBack,
        LiveEvents
    }


    protected override void Start()
    {
        base.Start();
    }

    protected override void OnClick()
    {
        base.OnClick();
        SceneCity.self.ButtonClick(action);
    }
}

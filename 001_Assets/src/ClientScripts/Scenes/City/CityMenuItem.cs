/*
 * City menu entries that register themselves in the static bts list, which SceneCity walks every
 * frame. On Start an entry sets its icon and title from its action, keeps the ShopUnits entry
 * bobbing, and hides itself for any action without a setup case. A click loads the scene for the
 * action; ShopUnits plays a short fly-out first.
 */
using System;
using System.Collections.Generic;
using ALTEVEL;
using UnityEngine;
using TMPro;

public class CityMenuItem : Button
{
    /// <summary>
    /// Filled in Awake and emptied in OnDestroy; SceneCity.update reads it each frame.
    /// </summary>
    public static List<CityMenuItem> bts = new List<CityMenuItem>();

    /// <summary>
    /// Serialized enum fields are stored by underlying value, so new members belong at the end.
    /// </summary>
    [Serializable]
    public enum Action
    {
        GoQuests,
        GoTraining,
        GoBlackMarket,
        GoLore,
        GoEventLog,
        GoBlacksmith,
        GoLiveEvents,
        GoGuilds,
        GoTavern,
        GoTemple,
        GoVault,
        GoLottery,
        GoAuction,
        GoShop,
        GoShopUnits
    }

    public tk2dBaseSprite icon;
    public Action action;
    public TextMeshPro lb_title;
    static boolDel ok;

    float a = -1f;

    protected override void Awake()
    {
        base.Awake();
        bts.Add(this);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        bts.Remove(this);
    }

    protected override void Start()
    {
        base.Start();
        if (action == CityMenuItem.Action.GoShopUnits)
        {
            // localPosition - Vector3.down * 0.4 lies 0.4 above the start point and the other end
            // lies 0.4 below. PingPong keeps the entry swinging between the two.
            Tween.Create(trans, TweenParam.Position, 6).Range(trans.localPosition - Vector3.down * 0.4f, trans.localPosition + Vector3.down * 0.4f).LerpMode(TweenMode.SlowStartEnd).WrapMode(TweenWrapMode.PingPong).Start();
        }
        // Seven actions stay visible: Blacksmith, Shop, ShopUnits, Tavern, Temple, Training and
        // Vault. ShopUnits keeps the prefab's own icon and title, and every other action
        // deactivates the GameObject.
        switch (action)
        {
            case Action.GoBlacksmith:
                icon.SetSprite("a109");
                lb_title.text = "BLACKSMITH";
                break;

            case Action.GoShop:
                icon.SetSprite("a111");
                lb_title.text = "SHOP";
                break;

            case Action.GoShopUnits:
                break;

            case Action.GoTavern:
                lb_title.text = "TAVERN";
                icon.SetSprite("a110");
                break;

            case Action.GoTemple:
                lb_title.text = "TEMPLE";
                icon.SetSprite("a125");
                break;

            case Action.GoTraining:
                icon.SetSprite("a108");
                lb_title.text = "TRAINING";
                break;

            case Action.GoVault:
                icon.SetSprite("a030");
                lb_title.text = "VAULT";
                break;

            default:
                gameObject.SetActive(false);
                break;
        }
    }



    protected override void OnClick()
    {
        base.OnClick();
        switch (action)
        {
            case CityMenuItem.Action.GoLottery:
                Utils.LoadLevelAsync("Lottery", true, null);
                break;

            case CityMenuItem.Action.GoEventLog:
                Utils.LoadLevelAsync("EventLog", true, null);
                break;

            case CityMenuItem.Action.GoLore:
                Utils.LoadLevelAsync("Lore", true, null);
                break;

            case CityMenuItem.Action.GoQuests:
                Utils.LoadLevelAsync("Map", true, null);
                break;

            case CityMenuItem.Action.GoTraining:
                Utils.LoadLevelAsync("Training", true, null);
                break;

            case CityMenuItem.Action.GoShop:
                // SceneCity's Shop path from a CityButton does not set this flag.
                SceneShop.showConsumablesFirst = true;
                Utils.LoadLevelAsync("Shop", true, null);
                break;

            case CityMenuItem.Action.GoShopUnits:
                // Active is set false first. Then the ParticleSystem on child index 1 plays (that
                // child must carry one) and the entry slides 30 units left. ShopUnits loads 0.75
                // later, while the slide is under way.
                Active = false;
                trans.GetChild(1).GetComponent<ParticleSystem>().Play();
                Tween.Create(trans, TweenParam.Position, 2).RangeEnd(trans.localPosition + Vector3.left * 30).LerpMode(TweenMode.Smooth).Start();
                TweenEngine.Instance.InvokeDelayed(delegate
                {
                    Utils.LoadLevelAsync("ShopUnits", true, null);
                    return false;
                }, 0.75f);
                break;

            case CityMenuItem.Action.GoAuction:
                Utils.LoadLevelAsync("Auction", true, null);
                break;

            case CityMenuItem.Action.GoBlacksmith:
                Utils.LoadLevelAsync("Blacksmith", true, null);
                break;

            case CityMenuItem.Action.GoGuilds:
                Utils.LoadLevelAsync("Guilds", true, null);
                break;

            case CityMenuItem.Action.GoLiveEvents:
                Utils.LoadLevelAsync("LiveEvents", true, null);
                break;

            case CityMenuItem.Action.GoTemple:
                Utils.LoadLevelAsync("Temple", true, null);
                break;

            case CityMenuItem.Action.GoTavern:
                Utils.LoadLevelAsync("Tavern", true, null);
                break;

            case CityMenuItem.Action.GoVault:
                Utils.LoadLevelAsync("Vault", true, null);
                break;

            case CityMenuItem.Action.GoBlackMarket:
                // The black-market entry loads the same "Lottery" scene as GoLottery.
                Utils.LoadLevelAsync("Lottery", true, null);
                break;
        }
    }

    public void SetAlpha(float alpha)
    {
    }
}

/*
 * Fills and shows the dungeon info popup, and swaps its reward and collection lists with a detail
 * panel. ShowQuestDesc stores the quest and server result, sets the labels, reloads both scroll
 * views, places the NPC art and shows the popup. The scroll views pull their row counts and rows
 * through delegates that read the stored result, so before any result is stored they report no
 * rows. The Show and Hide info methods cross-fade a detail panel against its list, disabling that
 * list's buttons until the fade's delayed callback runs. Each time the popup is about to show,
 * both detail panels are reset to hidden without animation.
 */
using UnityEngine;
using ALTEVEL; 

public class MapDungeonInfoPopUp : MonoBehaviour
{
    public static MapDungeonInfoPopUp self;

    /// <summary>
    /// These read the stored result and quest, so they are usable only after ShowQuestDesc.
    /// </summary>
    public int LastFloor { get { return result.floorReached; } }
    public string QuestID { get { return (string)quest.QuestID; } }
   
    /// <summary>
    /// A single duration shared by every fade and by each delayed toggle that follows a fade.
    /// </summary>
    private static float animTime = 0.25f;

    public TMPro.TextMeshPro lb_title;
    public tk2dUIScrollableArea scrollDesc;
    public TMPro.TextMeshPro lb_desc;
    public TMPro.TextMeshPro lb_dificulty;
    public TMPro.TextMeshPro lb_exp;
    public TMPro.TextMeshPro lb_bt_go_tp;
    public SpriteRenderer npc_bg;
    public SpriteRenderer npc_icon;

    public AEScrollViewHandler scrollViewLastRewards;

    public AEScrollViewHandler scrollViewCollections;
    public GameObject lb_collections_comming_soon;

    public GameObject       rii;
    public TMPro.TextMeshPro rii_title;
    public TMPro.TextMeshPro rii_count;
    public TMPro.TextMeshPro[] rii_descs;
    public UniversalSprite rii_icon;
    public tk2dSprite rii_rarity;

    public GameObject       cii;
    public TMPro.TextMeshPro cii_title;
    public TMPro.TextMeshPro cii_desc;
    public UniversalSprite cii_icon;
    public tk2dSprite cii_rarity;

    EncounterInfo quest;
    RequestDungeonPopupInfo.RequestDungeonPopupInfoResult result;
    AEPopup pop;
    /// <summary>
    /// Base local position of the NPC icon; ShowQuestDesc overwrites only x, keeping the original y
    /// and z.
    /// </summary>
    Vector3 npc_loc_pos;

    void Awake()
    {
        MapDungeonInfoPopUp.self = this;
        npc_loc_pos = npc_icon.transform.localPosition;
        pop = GetComponent<AEPopup>();
        pop.OnDidShow += () =>
        {
            // Sets the scroll length to the full height of the description plus 0.5 of margin, for
            // example half-height 3 gives 6.5; it runs once the popup is shown so the text bounds
            // are current.
            scrollDesc.ContentLength = Utils.GetGameObjectBounds(lb_desc.transform).extents.y * 2f + 0.5f;
        };
        pop.OnWillShow += () =>
        {
            // Passing false makes the fades and the delayed deactivation use zero duration.
            HideRewardInfo(false);
            HideCollectionInfo(false);

            scrollViewLastRewards.ReloadData();
            scrollViewCollections.ReloadData();
        };

        //LastRewards ScrollView
        scrollViewLastRewards.del_ItemsCount = LR_ItemsCount;
        // The delegates must be set before ReloadData, which asks them for rows.
        scrollViewLastRewards.del_SetItemAtRow = LR_SetItemAtRow;
        scrollViewLastRewards.ReloadData();
        
        //Collections ScrollView
        scrollViewCollections.del_ItemsCount = CItemsCount;
        scrollViewCollections.del_SetItemAtRow = CSetItemAtRow;

        scrollViewCollections.ReloadData();
    }

    void OnDestroy()
    {
        MapDungeonInfoPopUp.self = null;
    }

    //Last Rewards ScrollView
    int LR_ItemsCount()
    {
        // A null result yields zero rows, so the reload in Awake works before any data arrives.
        return result == null ? 0 : result.rewards.Count;
    }

    void LR_SetItemAtRow(GameObject obj, int index)
    {
        obj.GetComponent<MapQuestInfoPopUpRewardButton>().SetItem(index, result.rewards[index]);
    }

    public void ShowRewardInfo(int index)
    {
        // Every reward button is disabled for the transition and re-enabled by the delayed
        // callback after animTime.
        MapQuestInfoPopUpRewardButton.ToogleActiveAll(false);
        rii.gameObject.SetActive(true);
        InventoryItemInfo item = result.rewards[index];
        rii_title.text = LocalLang.findTextWithStringId(result.rewards[index].name);
        // A count of 0 or 1 leaves the count label blank.
        rii_count.text = item.itemCount < 2 ? string.Empty : item.itemCount.ToString();
        string[] descs = null;
        // Epic equipment gets several description lines from Utils.GetEquipmentDesc, and every
        // other item gets one localized description.
        if(item.itemType == Saga.Common.RewardItemType.Equipment && item.rarity == Saga.Common.Rarity.Epic)
        {
            descs = Utils.GetEquipmentDesc(item);
        }
        else
        {
            descs = new string[] { LocalLang.findTextWithStringId(item.description) };
        }
        for (int x = 0; x < rii_descs.Length; x++)
        {
            if (x < descs.Length)
            {
                rii_descs[x].gameObject.SetActive(true);
                rii_descs[x].text = descs[x];
                if (x > 0)
                {
                    Vector3 p = rii_descs[x].transform.localPosition;
                    // Stacks each label below the previous one: if the previous label sits at y 0
                    // with half-height 0.4, this one goes to y -0.9.
                    p.y = rii_descs[x - 1].transform.localPosition.y - Utils.GetGameObjectBounds(rii_descs[x - 1].transform).extents.y * 2f - 0.1f;
                    rii_descs[x].transform.localPosition = p;
                }
                // Rebuilding the mesh now gives this label correct bounds for placing the next
                // label on the following pass.
                rii_descs[x].ForceMeshUpdate();
            }
            else
            {
                // Labels beyond the available descriptions are hidden.
                rii_descs[x].gameObject.SetActive(false);
            }
        }

        rii_icon.SetSprite(Utils.GetSpriteIconByItemType(item.icon, item.itemType));
        Utils.SetRarity(rii_rarity, item.itemType, item.rarity);

        // The detail panel fades in while the list fades out over the same duration.
        Utils.IterateChildren(rii.transform, (Transform t) =>
        {
            Utils.Fade(t, true, animTime);
        });

        Utils.IterateChildren(scrollViewLastRewards.transform, (Transform t) =>
        {
            Utils.Fade(t, false, animTime);
        });

        TweenEngine.Instance.InvokeDelayed(() =>
        {
            // The list is deactivated only after its fade-out, so the fade stays visible.
            scrollViewLastRewards.gameObject.SetActive(false);
            MapQuestInfoPopUpRewardButton.ToogleActiveAll(true);
            return false;
        }, animTime);
    }

    public void HideRewardInfo(bool animated)
    {
        MapQuestInfoPopUpRewardButton.ToogleActiveAll(false);
        Utils.IterateChildren(rii.transform, (Transform t) =>
        {
            Utils.Fade(t, false, animated ? animTime : 0f);
        });

        TweenEngine.Instance.InvokeDelayed(() =>
        {
            rii.gameObject.SetActive(false);
            MapQuestInfoPopUpRewardButton.ToogleActiveAll(true);
            return false;
        }, animated ? animTime : 0f);

        // The list is reactivated at once so its fade-in is visible, while the detail panel is
        // deactivated only after its fade-out.
        scrollViewLastRewards.gameObject.SetActive(true);
        Utils.IterateChildren(scrollViewLastRewards.transform, (Transform t) =>
        {
            Utils.Fade(t, true, animated ? animTime : 0f);
        });
    }

    //Collections ScrollView
    int CItemsCount()
    {
        return result == null ? 0 : result.collections.Count;
    }

    void CSetItemAtRow(GameObject obj, int index)
    {
        obj.GetComponent<MapQuestInfoPopUpCollectionButton>().SetItem(index, result.collections[index]);
    }

    public void ShowCollectionInfo(int index)
    {
        MapQuestInfoPopUpCollectionButton.ToogleActiveAll(false);
        cii.gameObject.SetActive(true);
        RewardInfo item = result.collections[index];
        cii_title.text = LocalLang.findTextWithStringId(item.name);
        cii_desc.text = LocalLang.findTextWithStringId(item.description);

        // The icon lookup uses the All item type, while the rarity frame uses the collection
        // item's own type.
        cii_icon.SetSprite(Utils.GetSpriteIconByItemType(item.icon, Saga.Common.RewardItemType.All));
        Utils.SetRarity(cii_rarity, item.type, item.rarity);

        Utils.IterateChildren(cii.transform, (Transform t) =>
        {
            Utils.Fade(t, true, animTime);
        });

        Utils.IterateChildren(scrollViewCollections.transform, (Transform t) =>
        {
            Utils.Fade(t, false, animTime);
        });

        TweenEngine.Instance.InvokeDelayed(() =>
        {
            scrollViewCollections.gameObject.SetActive(false);
            MapQuestInfoPopUpCollectionButton.ToogleActiveAll(true);
            return false;
        }, animTime);
    }

    public void HideCollectionInfo(bool animated)
    {
        MapQuestInfoPopUpCollectionButton.ToogleActiveAll(false);
        Utils.IterateChildren(cii.transform, (Transform t) =>
        {
            Utils.Fade(t, false, animated ? animTime : 0f);
        });

        TweenEngine.Instance.InvokeDelayed(() =>
        {
            cii.gameObject.SetActive(false);
            MapQuestInfoPopUpCollectionButton.ToogleActiveAll(true);
            return false;
        }, animated ? animTime : 0f);

        scrollViewCollections.gameObject.SetActive(true);
        Utils.IterateChildren(scrollViewCollections.transform, (Transform t) =>
        {
            Utils.Fade(t, true, animated ? animTime : 0f);
        });
    }

    public void ShowQuestDesc(EncounterInfo quest, RequestDungeonPopupInfo.RequestDungeonPopupInfoResult result)
    {
        this.quest = quest;
        this.result = result;

        // True when a stored teleported-dungeon ID matches this quest's ID as a string, which
        // switches the Go button label from accept to teleport.
        bool tp = (UserPrefs.HasKey(UserPrefsKey.key_dungeon_teleported_id)) && UserPrefs.GetStringByKey(UserPrefsKey.key_dungeon_teleported_id).Equals(quest.QuestID.ToString());

        lb_title.text = LocalLang.findTextWithStringId(quest.Name);
        lb_desc.text = LocalLang.findTextWithStringId(quest.Description);
        // Equal bounds show one number, such as "120"; otherwise a range such as "100 - 150", with
        // each bound truncated to an int first.
        lb_exp.text = ((int)quest.expMin == (int)quest.expMax) ? ((int)quest.expMin).ToString() : ((int)quest.expMin).ToString() + " - " + ((int)quest.expMax).ToString();
        lb_dificulty.text = LocalLang.findTextWithStringId("squad_lvl") + " " + result.minLvl + " - " + result.maxLvl;
        lb_bt_go_tp.text = LocalLang.findTextWithStringId(tp ? "adv_pop_teleport_bt_teleport" : "pop_adv_info_bt_accept");

        scrollViewLastRewards.ReloadData();
        // Both lists return to the top for each new quest.
        scrollViewLastRewards.SetScrollPosition(0f);

        // With no collections, a placeholder label replaces the collections list.
        if (result.collections.Count == 0)
        {
            lb_collections_comming_soon.SetActive(true);
            scrollViewCollections.gameObject.SetActive(false);
        }
        else
        {
            lb_collections_comming_soon.SetActive(false);
            scrollViewCollections.gameObject.SetActive(true);
            scrollViewCollections.ReloadData();
            scrollViewCollections.SetScrollPosition(0f);
        }

        npc_bg.sprite = SpriteManager.findManagerByNameOrAdd("thumbnails").findSpriteByName(quest.LocationImage);
        if (result.npc != null && result.npc.Length > 0)
        {
            Sprite s, m;
            SpriteManager.findManagerByNameOrAdd("npcs").findSpriteAndMaskByName(result.npc, out s, out m);
            Utils.SetSplitSprite(npc_icon, new SpriteSplit(s, m));
            // An NPC name containing "left" in any letter case goes to x -10.96, every other name
            // to 10.96, before CalcNPCPosition adjusts the final position.
            npc_loc_pos.x = result.npc.ToLower().Contains("left") ? -10.96f : 10.96f;
            npc_icon.transform.localPosition = Utils.CalcNPCPosition(npc_icon, npc_loc_pos);
        }
        GetComponent<AEPopup>().Show();

        Tooltip tp2 = Tooltip.FindByID("dungeon");

        // Hides the "dungeon" tooltip if one exists, since this popup now shows that dungeon's
        // details.
        if (tp2 != null) tp2.Hide();
    }
}

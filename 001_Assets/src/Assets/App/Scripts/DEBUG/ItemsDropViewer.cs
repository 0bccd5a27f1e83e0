/*
 * Provides a single-instance debug overlay that exists only in the Vault chamber. TestStart
 * creates it, and Start places a screen-sized collider near the top menu and records both item
 * assemblers' lists. TestStop writes those lists back, optionally sends an update-quest request,
 * and destroys the overlay. Update destroys it as soon as the chamber is no longer the Vault.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using ALTEVEL;

using Saga.Common;

// make sure this object is always destroyed when back to chamber select

public class ItemsDropViewer : MonoBehaviour {

    public enum Source
    {
        monstercommon, monsterchampion, monsterellite, monsterboss, lottery, lootencounter
    };

    int plevel = 1;
    int level = 1;
    Source dropSource = Source.lottery;
    string locationID = "loc_t01_swrs_bnd_easy";
    Saga.Common.QuestTopology questTopo;
    
    List<string> mIDs = new List<string>();
    int cycles = 1;

    int indexDropSource = 0;
    int indexQuestTopo = 0;
    int indexQuestType = 0;
    int indexQuestDiff = 0;

    Saga.Common.QuestType questType;
    Saga.Common.QuestDifficulty questDiff;


    Rect overLaySize = new Rect(0, 0, 1, 0.39f);    // relative to screen

    Vector2 scrollPos = Vector2.zero;

    int iH = 24;  // item height
    int dH = 25;  // distance between items

    BoxCollider2D box;

    InventoryItemInfoList vitems;
    InventoryItemInfoList vpitems;
    List<string> equipedItems;



    int questFloor;

    static voidOutput vr;

    /// <summary>
    /// Once the object is destroyed, Unity's overloaded null check treats this field as null, so
    /// TestStart can create a new overlay later.
    /// </summary>
    static ItemsDropViewer instance = null;
    public static void TestStart()
    {
        if (instance == null)
        {
            if (Chamber.CurrentChamberID != null && Chamber.CurrentChamberID.Equals("Vault"))
            {
                GameObject g = new GameObject();
                instance = g.AddComponent<ItemsDropViewer>();
            }
            else
                Utils.print("ItemsDropViewer Error : Enter vault first!");
        }
    }

    public static void TestStop(bool save)
    {
        if (instance != null)
        {
            // Writes the item lists and equipped ids recorded in Start back into both assemblers.
            VaultItemsAssambler.self.SetItems(instance.vitems, VaultItemsAssambler.self.SlotsCount);
            VaultPlayerItemsAssambler.self.SetItems(instance.vpitems, VaultPlayerItemsAssambler.self.inventorySlotsCount, instance.equipedItems);

            if (save)
            {
                // send update quest to backend
                UnifiedRequest.Instance.AppendRequest(new RequestMode[]{RequestMode.UpdateQuest});
                // The request carries the player id and the inventory held in UnifiedRequest.Data,
                // and the reply only writes a log line.
                UnifiedRequest.Instance.AppendInputField(InputParam.PlayerID, PlayerInfo.sharedInstance.playerId.ToString());
                UnifiedRequest.Instance.AppendInputField(InputParam.LootItems, UnifiedRequest.Data.Inventory.items);        
                UnifiedRequest.Instance.Send((UnifiedRequest.Output odata) =>
                {
                    Utils.print("Ya Haleavshik! Fugi la lupta! Shtampuieshte el ai iteme nasharu! Shara sa nu plesneaska! :D");
                });
            }

            Destroy(instance.gameObject);
            instance = null;
        }
    }



    void Start()
    {
        // Places the overlay seven units lower along z than the top menu.
        transform.position = AETopMenu.self.transform.position - Vector3.forward * 7;
        box = gameObject.AddComponent<BoxCollider2D>();
        gameObject.AddComponent<tk2dUIItem>();

        // setup overlay
        float s = SceneVault.self.GetComponent<Camera>().orthographicSize;
        // The collider size is screen pixels divided by the orthographic size, scaled by
        // overLaySize. With a 1080 by 1920 screen and size 5, that gives 216 by 149.76, and the
        // offset y is 5 - 0.4025*5 = 2.9875.
        box.size = new Vector2(Screen.width / s * overLaySize.size.x, Screen.height / s * overLaySize.size.y);
        box.offset = new Vector2(0, s - (0.5f - overLaySize.center.y*.5f) * s);


        // init data
        vitems = VaultItemsAssambler.self.AllItems;
        vpitems = VaultPlayerItemsAssambler.self.AllItems;
        equipedItems = VaultPlayerItemsAssambler.self.equippedItemIds;
    }


    void Update()
    {
        if (Chamber.CurrentChamberID == null || !Chamber.CurrentChamberID.Equals("Vault"))
            Destroy(gameObject);

    }


    /// <summary>
    /// Wraps index at both ends: with six names, pressing &gt; at 5 gives 0 and pressing &lt; at 0
    /// gives 5. It returns the enum value at index, and the caller's ref variable keeps the choice
    /// between frames.
    /// </summary>
    private object ListSelector(Type type, ref int index, int height)
    {
        string[] names = Enum.GetNames(type);
        if (GUI.Button(new Rect(Screen.width * .4f, height, Screen.width * .1f, iH), "<"))
            index = (index - 1) < 0 ? names.Length - 1 : index - 1;
        if (GUI.Button(new Rect(Screen.width * .85f, height, Screen.width * .1f, iH), ">"))
            index = (index + 1) > (names.Length - 1) ? 0 : index + 1;
        GUI.Label(new Rect(Screen.width * .5f, height, Screen.width * .35f, iH), names[index]);
        return Enum.GetValues(type).GetValue(index);
    }



    private void ReceiveItems(UnifiedRequest.Output odata)
    {
        // Replaces the player items with the received inventory, using 100 slots and no equipped
        // ids. It then auto-selects the vault item view at index 0 if one exists.
        VaultPlayerItemsAssambler.self.SetItems(odata.Inventory.items, 100, new List<string>());    // reset Items
        VaultItemUI vUI = VaultItemUI.FindByIndex(0);
        if (vUI != null)
            vUI.AutoSelect();
    }



}

/*
 * Chamber subclasses act as screens inside one scene: each instance registers itself in a static
 * list on Awake and hides its GameObject on Start until it is entered. EnterChamber and EnterMap
 * set GoingToChamberID, map the string ID to a scene type through StringToType, find the instance
 * with FindByType and call Enter. Enter exits the chamber that was current, stores its own type in
 * the static CurrentChamber, and sets up music, the fast menu and the top menu. CurrentChamberID
 * and CurrentChamberMusic are both derived from that type. CurrentChamber is a single static
 * value, so exactly one chamber type counts as current at any moment.
 */
using System;
using System.Collections.Generic;
using ALTEVEL;
using UnityEngine;

public class Chamber : MonoBehaviour
{
    /// <summary>
    /// Every live Chamber, added in Awake and removed in OnDestroy. FindByType scans this list, so
    /// it returns null for a chamber whose Awake has not run yet.
    /// </summary>
    private static List<Chamber> chambers = new List<Chamber>();

    /// <summary>
    /// False from Awake until Enter ends, and false again after Exit.
    /// </summary>
    public bool Active {
        get;
        protected set;
    }
    
    protected virtual void Awake()
    {
        chambers.Add(this);
        Active = false;
    }
    protected virtual void Start()
    {
        // Every chamber starts hidden, and only Enter activates it again.
        gameObject.SetActive(false); 
    }

    protected virtual void OnDestroy()
    {
        chambers.Remove(this);
    }
    
    protected virtual void Update()
    {
        
    }

    protected virtual void OnApplicationQuit()
    {
        
    }

    /// <summary>
    /// Expects GoingToChamberID to be non-null, as EnterChamber and EnterMap set it first. It is
    /// lower-cased for the analytics screen name, so "Temple" is logged as "screen_temple".
    /// </summary>
    protected virtual void Enter()
    {
        GoogleAnaliticsComponent.Instance.LogScreen("screen_" + GoingToChamberID.ToLower());

        // A current chamber is exited first, and every SpriteManager object still loaded is
        // destroyed. EnterMap clears CurrentChamber beforehand, so this whole step is skipped on
        // that path.
        if (CurrentChamber != null)
        {
            Chamber ch = FindByType(CurrentChamber);
            ch.Exit();

            // Destroy loaded spriteManagers
            if (SpriteManager.loadedManagers != null)
            {
                for(int i=0; i < SpriteManager.loadedManagers.Count; i++)
                {
                    SpriteManager s = SpriteManager.loadedManagers[i];
                    if(s != null)
                        UnityEngine.Object.Destroy(s.gameObject);
                }
            }
        }
        // CurrentChamber has to change before the music call below, because CurrentChamberMusic
        // reads it through CurrentChamberID.
        CurrentChamber = GetType();

        // Adventures starts no music here. Every other chamber plays its CurrentChamberMusic
        // index.
        if (!"Adventures".Equals(CurrentChamberID))
        {
            AESoundManager.Instance.PlayMusic(CurrentChamberMusic, true);
        }
        AEUnitInfo.self.CalibratePosition();
        SceneBackgroundController.self.CalibratePosition();
        Active = true;
        
        gameObject.SetActive(true);

        // Only the map replaces the fast-menu buttons. The menu is visible only for Map and
        // Adventures, and those two are also the only chambers that put the top menu in Map mode.
        if (CurrentChamber == typeof(SceneMap))
        {
            FastMenu.self.SetButtons(new FastMenuButton.Action[] { FastMenuButton.Action.Squad, FastMenuButton.Action.Inventory, FastMenuButton.Action.City, FastMenuButton.Action.Settings });
        }
        FastMenu.self.gameObject.SetActive(GetType() == typeof(SceneMap) || GetType() == typeof(SceneAdventures));
        AETopMenu.self.SetMode((GetType() == typeof(SceneMap) || GetType() == typeof(SceneAdventures)) ? AETopMenu.Mode.Map : AETopMenu.Mode.Normal);

        // Cleared once the switch is done, so the value is non-null only between a request and its
        // Enter.
        GoingToChamberID = null;
        Utils.print("<color='green'> ===========>>>>>>>> ENTER CHAMBER : " + this.GetType() + "</color>");
    }

    /// <summary>
    /// Deactivates the chamber. Leaving Adventures or SceneMercenaries ("ShopUnits") also calls
    /// ReceiveUnitAnimationControler.Destroy.
    /// </summary>
    protected virtual void Exit()
    {
        Active = false;
        gameObject.SetActive(false);



        if (GetType() == typeof(SceneAdventures) || GetType() == typeof(SceneMercenaries))
        {
            ReceiveUnitAnimationControler.Destroy();
        }
        Utils.print("<color='green'> ===========>>>>>>>> EXIT CHAMBER : " + this.GetType() + "</color>");  
    }
 
    /// <summary>
    /// ID of the chamber that a switch in progress is heading to, in the form StringToType accepts.
    /// </summary>
    public static string GoingToChamberID
    {
        get;
        private set;
    }

    /// <summary>
    /// Exact runtime type of the active chamber. It is null before the first Enter and after
    /// EnterMap resets it.
    /// </summary>
    public static Type CurrentChamber
    {
        get;
        private set;
    }


    static public string CurrentChamberID
    {
        get
        {
            return TypeToString(CurrentChamber);
        }
    }

    /// <summary>
    /// For example, "Temple" gives 4. "Squad", any unlisted ID and a null ID (no current chamber)
    /// all fall to the default 0, the same as "Map".
    /// </summary>
    public static int CurrentChamberMusic
    {
        get
        {
            switch (CurrentChamberID)
            {
                case "Map":
                    return 0;
                case "ShopUnits":
                    return 2;
                case "Shop":
                    return 3;
                case "Temple":
                    return 4;
                case "Vault":
                    return 5;
                case "Blacksmith":
                    return 6;
                default:
                    return 0;
            }
        }
    }

    /// <summary>
    /// The ID must be one of the twelve that StringToType knows, and a chamber of that type must be
    /// registered. Otherwise FindByType yields null and calling Enter on it throws.
    /// </summary>
    public static void EnterChamber(string chamberID)
    {
        GoingToChamberID = chamberID;
        FindByType(StringToType(chamberID)).Enter(); 
    }

    public static void EnterMap()
    {
        // A BattleResult left in userData produces a "lose" or "quit" analytics event (a won
        // battle logs nothing) and is then cleared.
        BattleResult ud = SceneManager.sharedManager.userData as BattleResult;
        if (ud != null)
        {
            switch (ud.battleCompletionState)
            {
                case BattleCompletionState.Won:
                    break;
                case BattleCompletionState.Lost:
                    // The event label is the monster level when it is nonzero, otherwise the quest
                    // ID.
                    GoogleAnaliticsComponent.Instance.LogEvent(SceneAdventures.gaQuestEventCategory, "lose", (SceneAdventures.gaMonsterLevel != 0 ? SceneAdventures.gaMonsterLevel.ToString() : SceneAdventures.gaQuestID), 0);    
                    break;
                case BattleCompletionState.Left:
                    GoogleAnaliticsComponent.Instance.LogEvent(SceneAdventures.gaQuestEventCategory, "quit", (SceneAdventures.gaMonsterLevel != 0 ? SceneAdventures.gaMonsterLevel.ToString() : SceneAdventures.gaQuestID), 0);    
                    break;
            }
            SceneManager.sharedManager.userData = null;
        }
        else
        {
            Utils.print("RESULT = NULL");
        }
        AESoundManager snd = AESoundManager.Instance;

        // With CurrentChamber null, the later Enter exits no previous chamber and destroys no
        // SpriteManagers.
        CurrentChamber = null;

        // A string left in userData names the chamber to open. Otherwise, including right after a
        // BattleResult was cleared, the target is "Map".
        string sceneID = SceneManager.sharedManager.userData as string ?? "Map";
        

        Utils.printFormat("HAS AN STARTED QEUST : {0}", UserPrefs.HasKey(UserPrefsKey.key_started_quest_id));
        // Listed tutorial steps force a chamber; failing those, a saved started-quest key turns
        // "Map" into "Adventures". Example: userData "Shop" with no listed step gives "Shop", and
        // userData null with the quest key saved gives "Adventures".
        if (TutorialManager.Instance.CurrentStep == TutorialStep.State_03_013
            || TutorialManager.Instance.CurrentStep == TutorialStep.State_03_015
            || TutorialManager.Instance.CurrentStep == TutorialStep.State_05_002)
            sceneID = "Adventures";
        else if (TutorialManager.Instance.CurrentStep == TutorialStep.State_07_023)
            sceneID = "Temple";
        else if (TutorialManager.Instance.CurrentStep == TutorialStep.State_07_012
            || TutorialManager.Instance.CurrentStep == TutorialStep.State_07_017)
            sceneID = "Blacksmith";
        else if (TutorialManager.Instance.CurrentStep == TutorialStep.State_07_029)
            sceneID = "Inventory";
        else if (UserPrefs.HasKey(UserPrefsKey.key_started_quest_id) && sceneID == "Map")
            sceneID = "Adventures";
        GoingToChamberID = sceneID;

        // The chamber is entered after a 0.5 delay. GoingToChamberID is already set by then, so
        // Enter can log it.
        TweenEngine.Instance.InvokeDelayed(delegate
        {
            FindByType(StringToType(sceneID)).Enter();
            return false;
        }, 0.5f);
    }

    public static void ExitMap()
    {
    }

    /// <summary>
    /// The same twelve IDs that StringToType and TypeToString handle.
    /// </summary>
    static string[] MergedScenes = new string[]{
        "Map",
        "Adventures",
        "Squad",
        "Inventory",
        "Blacksmith",
        "Shop",
        "ShopUnits",
        "Tavern",
        "Temple",
        "Training",
        "Vault",
        "Lottery"
    };

    /// <summary>
    /// Case-sensitive membership test: "Map" gives true, while "map" and null give false.
    /// </summary>
    public static bool SceneMerged(string name)
    {
        return Array.Find(MergedScenes, obj => obj.Equals(name)) != null;
    }

    /// <summary>
    /// Inverse of TypeToString, and "ShopUnits" maps to SceneMercenaries. Any unknown ID gives
    /// null.
    /// </summary>
    private static Type StringToType(string id)
    {
        switch (id)
        {
            case "Map": return typeof(SceneMap);
            case "Adventures": return typeof(SceneAdventures);
            case "Squad": return typeof(SceneSquad);
            case "Inventory": return typeof(SceneInventory);
            case "Blacksmith": return typeof(SceneBlacksmith);
            case "Shop": return typeof(SceneShop);
            case "ShopUnits": return typeof(SceneMercenaries);
            case "Tavern": return typeof(SceneTavern);
            case "Temple": return typeof(SceneTemple);
            case "Training": return typeof(SceneTraining);
            case "Vault": return typeof(SceneVault);
            case "Lottery": return typeof(SceneLottery);
            default: return null;
        }
    }

    private static string TypeToString(Type type)
    {
        if (type == typeof(SceneMap)) return "Map";
        if (type == typeof(SceneAdventures)) return "Adventures";
        if (type == typeof(SceneSquad)) return "Squad";
        if (type == typeof(SceneInventory)) return "Inventory";
        if (type == typeof(SceneBlacksmith)) return "Blacksmith";
        if (type == typeof(SceneShop)) return "Shop";
        if (type == typeof(SceneMercenaries)) return "ShopUnits";
        if (type == typeof(SceneTavern)) return "Tavern";
        if (type == typeof(SceneTemple)) return "Temple";
        if (type == typeof(SceneTraining)) return "Training";
        if (type == typeof(SceneVault)) return "Vault";
        if (type == typeof(SceneLottery)) return "Lottery";

        return null;
    }

    /// <summary>
    /// Returns the first registered chamber whose exact runtime type equals type, so a subclass
    /// never matches its base type. Returns null when no chamber matches.
    /// </summary>
    public static Chamber FindByType(Type type)
    {
        for (int i = 0; i < chambers.Count; i++)
        {
            if (chambers[i].GetType() == type)
            {
                return chambers[i]; 
            }
        }

        return null;
    }
}

/*
 * Holds one battle's setup and outcome as a DbBase record: both sides' units and items, quest and
 * location data, the first wave, and reward fields. Each property's Db attribute names its JSON
 * key, and JSONClassConverter connects the type to the JSON layer. The constructor creates every
 * list and WaveInfo, so callers can add to them straight away. It also sets the reward multipliers
 * to 1 and the ids to empty strings. IsValidPvP checks the four identity strings that a
 * player-versus-player battle needs.
 */
using SimpleJSON;
using System.ComponentModel;
using Saga.Database;
using Saga.Database.Entities;
using Saga.Security;
using Saga.Common;

[TypeConverter(typeof(JSONClassConverter<BattleInfoBase>))]
public class BattleInfoBase : DbBase
{
    public BattleInfoBase()
        : base()
    {
        // All collections start empty rather than null, so code that fills a battle can call Add
        // without null checks.
        PlayerUnits = new UnitInfoList();
        PlayerItems = new InventoryItemInfoList();
        EnemyUnits = new UnitInfoList();
        EnemyItems = new InventoryItemInfoList();
        WaveInfo = new WaveInfo();
        PersistentPlayerActions = new PersistentActionList();
        ItemsGained = new InventoryItemInfoList();
        ItemsUsed = new ItemRefList();

        // A multiplier of 1 leaves rewards unchanged: 40 coins times CoinsMult 1 stays 40.
        PlayerExperienceMult = 1f;
        UnitExperienceMult = 1f;
        CoinsMult = 1;
        GemsMult = 1;

        // EnemyId, EnemyName and PlayerName are left null here, so IsValidPvP returns false until
        // all four names and ids have been set.
        PlayerId = "";
        MainQuestId = "";
        SubQuestId = "";
        mode = Saga.Common.BattleMode.PvE;
    }

    public bool IsValidPvP()
    {
        // Both null and "" fail the check; for example, PlayerId "" from the constructor makes the
        // result false even if the other three are filled.
        return (!string.IsNullOrEmpty(PlayerId) &&
                !string.IsNullOrEmpty(EnemyId) &&
                !string.IsNullOrEmpty(EnemyName) &&
                !string.IsNullOrEmpty(PlayerName) );
    }


    [Db("title")]
    public string ReplayName { get; set; }

    [Db("playerId")]
    public string PlayerId { get; set; }

    [Db("playerName")]
    public string PlayerName { get; set; }

    [Db("playerLevel")]
    public int PlayerLevel { get; set; }

    [Db("playerUnits")]
    public UnitInfoList PlayerUnits { get; set; }

    [Db("playerItems")]
    public InventoryItemInfoList PlayerItems { get; set; }

    [Db("playerEffects")]
    public PersistentActionList PersistentPlayerActions { get; set; }

    [Db("bk")]
    public bool bossKilled { get; set; }

    [Db("questName")]
    public string QuestName { get; set; }

    [Db("questDescription")]
    public string QuestDescription { get; set; }

    [Db("locationName")]
    public string LocationName { get; set; }

    [Db("locationDescription")]
    public string LocationDescription { get; set; }

    [Db("locationSkin")]
    public string LocationSkin { get; set; }

    [Db("mainQuestId")]
    public string MainQuestId { get; set; }

    [Db("floor")]
    public int Floor { get; set; }

    [Db("exp")]
    public float Experience { get; set;  }

    [Db("price_res")]
    public int PriceGemsResurrect { get; set; }

    /// <summary>
    /// Each alias shares its value with the name it is set to, for example PlayerWon equals Victory
    /// (1). Comparisons therefore treat the two names as the same, and a switch cannot list both as
    /// case labels.
    /// </summary>
    public enum  PvPResult
    {
        None = 0,
        Victory,
        Defeat,
        EnemyLeft,
        CurrentPlayerLeft,
        // names used by the PvP nodes
        PlayerWon = Victory,
        PlayerLost = Defeat,
        EnemyLeftTheMatch = EnemyLeft,
        PlayerLeftTheMatch = CurrentPlayerLeft
    }
    /// <summary>
    /// Starts at None (0) because it is not set in the constructor.
    /// </summary>
    public PvPResult pvpResult;

    /// <summary>
    /// These multipliers, the gem counters and the super skill fields below carry no Db key, unlike
    /// the properties around them.
    /// </summary>
    public float PlayerExperienceMult { get; set; }
    public float UnitExperienceMult { get; set; }

    public int CoinsMult { get; set; }
    public int GemsMult { get; set; }

    [Db("gems")]
    public int GemsHad { get; set; }

    public int GemsGained { get; set; }
    public int GemsBought { get; set; }

    /// <summary>
    /// when quest started sub id can be empty
    /// </summary>
    [Db("subQuestId")]
    public string SubQuestId { get; set; }

    [Db("firstWave")]
    public WaveInfo WaveInfo { get; set; }

    /// <summary>
    /// Maps to the key "totalWaves", while WaveInfo above maps to "firstWave".
    /// </summary>
    [Db("totalWaves")] 
    public int weavesCount { get; set; }

    [Db("enemyId")]
    public string EnemyId { get; set; }

    [Db("enemyName")]
    public string EnemyName { get; set; }

    [Db("enemyLevel")]
    public int EnemyLevel { get; set; }

    [Db("enemyUnits")]
    public UnitInfoList EnemyUnits { get; set; }

    [Db("enemyItems")]
    public InventoryItemInfoList EnemyItems { get; set; }

    [Db("itemsGained")]
    public InventoryItemInfoList ItemsGained { get; set; }

    [Db("itemsUsed")]
    public ItemRefList ItemsUsed { get; set; }

    public int MonstersSuperSkillRate = 0;
    public int MonstersSuperSkillCooldown = 0;

    [Db("mode")]
    public Saga.Common.BattleMode mode { get; set; }

}

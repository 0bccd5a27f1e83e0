/*
 * Counts down turns until a monster's skill is charged and shows that progress on a bar.
 * resetActualChargeCount sets the total from the living monsters (fixed at 5 when any boss is
 * ALMIGHTY) and fills the count. decreaseChargeCooldown lowers it; at zero the skill icon animates
 * and, one scaled second later, Update resets the count from the monsters still alive. Charging
 * uses specificMonsterForCharge once if it is set, or otherwise picks any living monster that is
 * not yet charged. Awake stores the component in the static instance.
 */
using UnityEngine;

public class TempChargeBar : MonoBehaviour {

    public static BattleSlotMonster specificMonsterForCharge;

    int _ActualChargeCount = -1;
    int _TotalChargeCount = -1;

    public GameObject skillIcon;
    public ChargeBarHelper helper;
    [HideInInspector]
    public bool canShowIcon;

    public static TempChargeBar instance = null;
    private float willResetCharge = -1f;

    public int ActualChargeCount {
        get {
            return _ActualChargeCount;
        }
        set {
            // Clamped to 0..TotalChargeCount, so the total should be set first. The helper
            // receives the used part: with a total of 4 and an actual of 3 it shows 1.
            int val = Mathf.Clamp(value, 0, _TotalChargeCount);
            if (val != _ActualChargeCount) {
                _ActualChargeCount = val;
                helper.setChargeCount(TotalChargeCount - _ActualChargeCount);
            }
        }
    }

    /// <summary>
    /// Counts from the other end, offset by one: with a total of 4, an actual of 4 gives 1 and an
    /// actual of 1 gives 4.
    /// </summary>
    public int InverseActualChargeCount {
        get {
            return TotalChargeCount - _ActualChargeCount + 1;
        }
    }

    public int TotalChargeCount {
        get {
            return _TotalChargeCount;
        }
        set {
            if (value != _TotalChargeCount) {
                _TotalChargeCount = value;
                helper.setCount(_TotalChargeCount);
            }
        }
    }


    void Awake() {
        instance = this;
    }

    /// <summary>
    /// A preset specific monster is used once and then cleared, so the following call falls back to
    /// a random pick.
    /// </summary>
    public void chargeNextMonster(BattleSlots monsters = null) {
        Debug.LogFormat("Will charge next monster...");
        if (specificMonsterForCharge == null)
            chargeRandomMonster(monsters);
        else {
            chargeMonster(specificMonsterForCharge);
            specificMonsterForCharge = null;
        }
    }

    /// <summary>
    /// The delay counts down in scaled time, so a paused game holds the reset. It fires once, on
    /// the frame the timer crosses zero.
    /// </summary>
    void Update() {
        if (willResetCharge > 0f) {
            willResetCharge -= Time.deltaTime;
            if (willResetCharge <= 0f) {
                OnAfterMonsterCharged();
            }
        }
    }

    void OnAfterMonsterCharged() {
        var monsters = BattleController.Instance.AllSlots.Alive().WithFraction(Saga.Common.Fractions.Monster);
        resetActualChargeCount(monsters);
    }

    public void chargeRandomMonster(BattleSlots monsters = null) {
        if (monsters == null)
            monsters = BattleController.Instance.AllSlots.Alive().WithFraction(Saga.Common.Fractions.Monster);

        var pickedMonster = monsters.NotCharged().Any();
        if (pickedMonster) {
            Debug.LogFormat("Charged monster {0}", pickedMonster.Title);
            chargeMonster(pickedMonster);
        }

    }

    /// <summary>
    /// Null is ignored. The flag is set before the monster's own OnSkillCharged runs.
    /// </summary>
    public void chargeMonster(BattleSlotBase monster) {
        if (monster != null) {
            monster.IsCharged = true;
            monster.OnSkillCharged();
        }
    }

    public void OnSkillCharged() {
        skillIcon.GetComponent<Animator>().SetTrigger("charge");
        willResetCharge = 1f;
    }

    /// <summary>
    /// Maps the number of monsters to a total: 1→2, 2→3, 3→3, 4→4, 5→4, and 0 or more than 5 gives
    /// -1. The ALMIGHTY check comes first and casts every entry to BattleSlotMonster.
    /// </summary>
    public int getTotalChargeCountForMonstersCount(BattleSlots monsters) {
        foreach (BattleSlotMonster monster in monsters) {
            if ((EnemyBossType)monster.Unit.bossType == EnemyBossType.ALMIGHTY) {
                return 5;
            }
        }

        int monstersCount = monsters.Count;
        int[] durations = { 2, 3, 3, 4, 4 };
        if (monstersCount > 0 && monstersCount < 6)
            return durations[monstersCount - 1];

        return -1;
    }

    public void resetActualChargeCount(BattleSlots monsters) {
        TotalChargeCount = getTotalChargeCountForMonstersCount(monsters);
        ActualChargeCount = TotalChargeCount;
    }

    /// <summary>
    /// Example with a total of 2: the first call drops to 1 and raises the decreased event, and the
    /// second drops to 0 and charges. Because of the clamp, further calls at 0 stay at 0 and charge
    /// again.
    /// </summary>
    public bool decreaseChargeCooldown(int monsterCount) {
        ActualChargeCount--;
        if (ActualChargeCount == 0) {
            OnSkillCharged();
            return true;
        } else {
            BattleHandler.Instance.callSkillChargeDecreased(null);
            return false;
        }

    }

}

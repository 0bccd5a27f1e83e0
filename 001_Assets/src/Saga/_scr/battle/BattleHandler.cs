/*
 * Declares the callback signatures used across the battle code and a single scene-wide hub that
 * carries battle events between publishers and listeners. Publishers call the matching callX
 * method, which raises the event only when a listener is attached. Listeners subscribe to the
 * public events, as BattleLootController does with OnLootDropped. The hub is reached through the
 * static Instance, which Awake sets and OnDestroy clears, so a listener that looks for it while no
 * handler is alive cannot subscribe. Apart from the events, the only state kept is waveIndex,
 * which the wave methods pass along and advance.
 */
using UnityEngine;
using Saga.Database.Entities;
using Saga.Common;

/// <summary>
/// Callbacks about one slot or a caster and target pair; the reward variant adds the dropped item
/// and an index that is passed through unchanged.
/// </summary>
public delegate void BattleSlotCallback(BattleSlotBase target);
public delegate void BattleSlotsCallback(BattleSlotBase caster, BattleSlotBase target);
public delegate void BattleSlotRewardCallback(BattleSlotBase slot, InventoryItemInfo reward, int index);

/// <summary>
/// Callbacks carrying a unit together with a Slots position, and callbacks carrying an inventory
/// item, alone or with the unit it was used on.
/// </summary>
public delegate void BattleSlotSlotCallback(BattleSlotBase caster, Slots slot);
public delegate void BattleItemCallback(InventoryItemInfo item);
public delegate void BattleItemSlotCallback(InventoryItemInfo item, BattleSlotBase target);

/// <summary>
/// Skill callbacks; the action variant also names the Action from Saga.Database.Entities that is
/// being applied.
/// </summary>
public delegate void BattleSkillCallback(BattleSlotBase caster, BattleSlotBase target, SkillInfo skill);
public delegate void BattleSkillActionCallback(BattleSlotBase caster, BattleSlotBase target, SkillInfo skill, Saga.Database.Entities.Action action);

/// <summary>
/// Effect callbacks, with or without the slot the effect belongs to, plus a callback that carries
/// an ApplyActionInfo.
/// </summary>
public delegate void BattleEffectTargetCallback(Effect effect, BattleSlotBase target);
public delegate void BattleEffectCallback(Effect effect);
public delegate void BattleActionInfoCallback(ApplyActionInfo info);
/// <summary>
/// Carries an action's outcome as a SkillPerformFlag and a float power; OnActionPerformed and
/// OnDamageReceived both use it.
/// </summary>
public delegate void BattleActionFlagCallback(BattleSlotBase caster, BattleSlotBase target, Saga.Database.Entities.Action action, SkillPerformFlag flag, float power);

/// <summary>
/// Turn callbacks pass the Relation whose turn is concerned; the coins callback passes an amount.
/// </summary>
public delegate void BattleTurnCallback (Saga.Common.Relation turn);
public delegate void BattleCoinsCallback (int count);

/// <summary>
/// Skill charge callbacks; the uncharged variant adds a performed flag taken from the caller.
/// </summary>
public delegate void BattleUnitSkillCallback(BattleSlotBase unit, SkillInfo skill);
public delegate void BattleUnitSkillPerformedCallback(BattleSlotBase unit, SkillInfo skill, bool performed);

/// <summary>
/// Passes the wave number from waveIndex along with a Relation.
/// </summary>
public delegate void BattleWaveCallback(int waveIndex, Saga.Common.Relation relation);

/// <summary>
/// Holds no battle logic of its own: each event has one callX method, and every callX checks for
/// listeners before invoking, because raising an event with no subscribers would throw a
/// NullReferenceException. Listeners run in subscription order, and an exception in one of them
/// stops the ones after it.
/// </summary>
public class BattleHandler : MonoBehaviour {
    /// <summary>
    /// Signature for the location attribute events, nested here unlike the delegates above.
    /// </summary>
    public delegate void LocationEffectCallback(LocationAttributes attribute);

    /// <summary>
    /// Raised through callConditianalActionAdded with the ApplyActionInfo the caller built.
    /// </summary>
    public event BattleActionInfoCallback OnConditianalActionAdded;

    /// <summary>
    /// Raised through callEffectUpdateStarted and callEffectUpdateEnded, each naming the slot whose
    /// effects are concerned.
    /// </summary>
    public event BattleSlotCallback OnEffectUpdateStarted;
    public event BattleSlotCallback OnEffectUpdateEnded;

    /// <summary>
    /// Unit lifecycle events, each carrying just the slot concerned.
    /// </summary>
    public event BattleSlotCallback OnUnitAdded;
    public event BattleSlotCallback OnUnitRemoved;
    public event BattleSlotCallback OnUnitInitialized;
    public event BattleSlotCallback OnUnitDeinitialized;
    public event BattleSlotCallback OnUnitActivated;
    public event BattleSlotCallback OnUnitDeactivated;

    /// <summary>
    /// Turn events carry the Relation concerned; the auto-fight and unit info events carry no
    /// arguments.
    /// </summary>
    public event BattleTurnCallback OnTurnChanged;
    public event BattleCallback OnButtonUnitInfoPushed;
    public event BattleTurnCallback OnTurnSkipped;

    public event BattleCallback OnAutoFightActivated;
    public event BattleCallback OnAutoFightDeactivated;

    public event BattleCoinsCallback OnCoinsSpent;
    public event BattleTurnCallback OnTurnTimeOut;
    public event BattleTurnCallback OnTurnEnded;
    public event BattleTurnCallback OnTurnStarted;

    public event BattleSlotCallback OnUnitTouchBegun;
    public event BattleSlotCallback OnUnitTouchEnded;
    public event BattleSlotCallback OnUnitTouchMoved;

    /// <summary>
    /// Selection events; OnTargetSelected passes the selecting unit first and the target second.
    /// </summary>
    public event BattleSlotsCallback OnTargetSelected;
    public event BattleSlotCallback OnCasterSelected;
    public event BattleSlotCallback OnUnitSelected;
    public event BattleItemCallback OnItemSelected;
    public event BattleItemCallback OnItemDeselected;
    public event BattleItemSlotCallback OnItemUsed;

    public event BattleSlotCallback OnUnitDeselected;
    public event BattleSlotCallback OnUnitDied;
    public event BattleSlotCallback OnUnitSpawned;
    /// <summary>
    /// OnUnitKilled and OnUnitHealthChanged pass the caster first and the target second.
    /// </summary>
    public event BattleSlotsCallback OnUnitKilled;
    public event BattleSlotsCallback OnUnitHealthChanged;
    public event BattleSlotCallback OnUnitRevived;

    public event BattleSlotCallback OnUnitDraggingStarted;
    public event BattleSlotCallback OnUnitDraggingEnded;

    /// <summary>
    /// Drag events name both the unit and the Slots position it is over or has moved to.
    /// </summary>
    public event BattleSlotSlotCallback OnUnitSlotChanged;
    public event BattleSlotSlotCallback OnUnitDraggingOverSlotStarted;
    public event BattleSlotSlotCallback OnUnitDraggingOverSlotEnded;

    /// <summary>
    /// Battle and wave events; wave listeners also receive waveIndex.
    /// </summary>
    public event BattleTurnCallback OnBattleStarted;
    public event BattleTurnCallback OnBattleEnded;
    public event BattleWaveCallback OnWaveStarted;
    public event BattleWaveCallback OnWaveEnded;

    /// <summary>
    /// Skill events carry caster, target and skill; the action events below also add the Action.
    /// </summary>
    public event BattleSkillCallback OnSkillMissed;
    public event BattleSkillCallback OnSkillPerformed;
    public event BattleSkillCallback OnSkillPerformStarted;
    
    public event BattleSkillActionCallback OnMainActionStarted;
    public event BattleSkillActionCallback OnMainActionApplied;
    public event BattleSkillActionCallback OnMainActionAppliedOnTarget;

    public event BattleSkillActionCallback OnSecondaryActionApplied;

    /// <summary>
    /// Effect events; Added and Removed name the target slot, while the others carry only the
    /// effect.
    /// </summary>
    public event BattleEffectTargetCallback OnEffectAdded;
    public event BattleEffectTargetCallback OnEffectRemoved;
    public event BattleEffectCallback OnEffectUpdated;
    public event BattleEffectCallback OnEffectPerformed;
    public event BattleEffectCallback OnEffectActiveChanged;

    /// <summary>
    /// OnActionPerformed and OnDamageReceived share one signature that includes flag and power.
    /// </summary>
    public event BattleActionFlagCallback OnActionPerformed;
    public event BattleSlotRewardCallback OnLootDropped;
    public event BattleActionFlagCallback OnDamageReceived;

    public event BattleSlotCallback OnSkillChargeDecreased;
    public event BattleUnitSkillCallback OnSkillCharged;
    public event BattleUnitSkillPerformedCallback OnSkillUncharged;
    
    public event BattleCallback OnPerksApplied;
    public event BattleCallback OnLocalEffectsReset;

    public event LocationEffectCallback OnLocationAttributeAppeared;
    public event LocationEffectCallback OnLocationAttributeChanged;
    public event LocationEffectCallback OnLocationAttributeDisappeared;

    /// <summary>
    /// Set by Awake and cleared by OnDestroy; listeners test it before subscribing. The setter is
    /// public, so each later Awake replaces the reference.
    /// </summary>
    public static BattleHandler Instance { get; set; }

    /// <summary>
    /// Counts finished waves and is advanced by callWaveEnded; it is hidden in the Inspector but
    /// stays a public field.
    /// </summary>
    [HideInInspector]
    public int waveIndex = 0;

    /// <summary>
    /// Registers this component as the shared hub when it wakes.
    /// </summary>
    void Awake() {
        Instance = this;
    }

    /// <summary>
    /// Drops the shared reference so later Instance checks see no handler.
    /// </summary>
    void OnDestroy() {
        Instance = null;
    }

    public void callPerksApplied() {
        if (OnPerksApplied != null) {
            OnPerksApplied();
        }
    }

    public void callLocalEffectsReset() {
        if (OnLocalEffectsReset != null) {
            OnLocalEffectsReset();
        }
    }

    public void callLocationAttributeAppeared(LocationAttributes attribute) {
        if (OnLocationAttributeAppeared != null) {
            OnLocationAttributeAppeared(attribute);
        }
    }

    public void callLocationAttributeChanged(LocationAttributes attribute) {
        if (OnLocationAttributeChanged != null) {
            OnLocationAttributeChanged(attribute);
        }
    }

    public void callLocationAttributeDisappeared(LocationAttributes attribute) {
        if (OnLocationAttributeDisappeared != null) {
            OnLocationAttributeDisappeared(attribute);
        }
    }

    public void callEffectUpdateStarted(BattleSlotBase slot) {
        if (OnEffectUpdateStarted != null) {
            OnEffectUpdateStarted(slot);
        }
    }

    public void callEffectUpdateEnded(BattleSlotBase slot) {
        if (OnEffectUpdateEnded != null) {
            OnEffectUpdateEnded(slot);
        }
    }

    public void callBattleStarted(Relation relation) {
        if (OnBattleStarted != null) {
            OnBattleStarted(relation);
        }
    }

    public void callBattleEnded(Relation relation) {
        if (OnBattleEnded != null) {
            OnBattleEnded(relation);
        }
    }

    /// <summary>
    /// Passes the current waveIndex without changing it, so the started and ended events for one
    /// wave carry the same number.
    /// </summary>
    public void callWaveStarted(Relation relation) {
        if (OnWaveStarted != null) {
            OnWaveStarted(waveIndex, relation);
        }
    }

    /// <summary>
    /// Listeners get the index of the wave that just ended, and then it advances by one. The
    /// advance sits inside the listener check, so with no listener attached the index stays where
    /// it is. Example: with a listener attached, ending wave 0 reports 0 and leaves waveIndex at 1.
    /// </summary>
    public void callWaveEnded(Relation relation) {
        if (OnWaveEnded != null) {
            OnWaveEnded(waveIndex, relation);
            waveIndex++;
        }
    }

    public void callUnitSelected(BattleSlotBase unit) {
        if (OnUnitSelected != null) {
            OnUnitSelected(unit);
        }
    }

    public void callCasterSelected(BattleSlotBase unit) {
        if (OnCasterSelected != null) {
            OnCasterSelected(unit);
        }
    }

    public void callItemSelected(InventoryItemInfo item) {
        if (OnItemSelected != null) {
            OnItemSelected(item);
        }
    }

    public void callItemDeselected(InventoryItemInfo item) {
        if (OnItemDeselected != null) {
            OnItemDeselected(item);
        }
    }

	public void callItemUsed(InventoryItemInfo item, BattleSlotBase target) {
		if (OnItemUsed != null) {
			OnItemUsed(item, target);
		}
	}
    
    public void callUnitDied(BattleSlotBase unit) {
        if (OnUnitDied != null) {
            OnUnitDied(unit);
        }
    }
    public void callUnitSpawned(BattleSlotBase unit) {
        if (OnUnitSpawned != null) {
            OnUnitSpawned(unit);
        }
    }
    /// <summary>
    /// Caster first and target second, in the same order as the health change event.
    /// </summary>
    public void callUnitKilled(BattleSlotBase caster, BattleSlotBase target) {
        if (OnUnitKilled != null) {
            OnUnitKilled(caster, target);
        }
    }

    public void callUnitHealthChanged(BattleSlotBase caster, BattleSlotBase target) {
        if (OnUnitHealthChanged != null) {
            OnUnitHealthChanged(caster, target);
        }
    }

    public void callUnitRevived(BattleSlotBase unit) {
        if (OnUnitRevived != null) {
            OnUnitRevived(unit);
        }
    }

    public void callUnitDeselected(BattleSlotBase unit) {
        if (OnUnitDeselected != null) {
            OnUnitDeselected(unit);
        }
    }

	public void callUnitAdded(BattleSlotBase unit) {
        if (OnUnitAdded != null) {
            OnUnitAdded(unit);
        }
	}

    public void callUnitActivated(BattleSlotBase unit) {
        if (OnUnitActivated != null) {
            OnUnitActivated(unit);
        }
    }
    
    public void callUnitInitialized(BattleSlotBase unit) {
        if (OnUnitInitialized != null) {
            OnUnitInitialized(unit);
        }
    }
    public void callUnitDeinitialized(BattleSlotBase unit) {
        if (OnUnitDeinitialized != null) {
            OnUnitDeinitialized(unit);
        }
    }

	public void callUnitRemoved(BattleSlotBase unit) {
        if (OnUnitRemoved != null) {
            OnUnitRemoved(unit);
        }
	}
    
    /// <summary>
    /// Forwards the acting unit and its chosen target in that order.
    /// </summary>
    public void callTargetSelected(BattleSlotBase unit, BattleSlotBase target) {
        if (OnTargetSelected != null) {
            OnTargetSelected(unit, target);
        }
    }

    /// <summary>
    /// BattleLootController listens here to spawn loot; the index is forwarded untouched.
    /// </summary>
    public void callLootDropped(BattleSlotBase slot, InventoryItemInfo reward, int index) {
        if (OnLootDropped != null) {
            OnLootDropped(slot, reward, index);
        }
    }

    public void callUnitDraggingStarted(BattleSlotBase unit) {
        if (OnUnitDraggingStarted != null) {
            OnUnitDraggingStarted(unit);
        }
    }

    public void callUnitDraggingEnded(BattleSlotBase unit) {
        if (OnUnitDraggingEnded != null) {
            OnUnitDraggingEnded(unit);
        }
    }

    public void callUnitDraggingOverSlotStarted(BattleSlotBase unit, Slots slot) {
        if (OnUnitDraggingOverSlotStarted != null) {
            OnUnitDraggingOverSlotStarted(unit, slot);
        }
    }

    public void callUnitDraggingOverSlotEnded(BattleSlotBase unit, Slots slot) {
        if (OnUnitDraggingOverSlotEnded != null) {
            OnUnitDraggingOverSlotEnded(unit, slot);
        }
    }

    public void callUnitSlotChanged(BattleSlotBase unit, Slots slot) {
        if (OnUnitSlotChanged != null) {
            OnUnitSlotChanged(unit, slot);
        }
    }

    public void callTurnChanged (Saga.Common.Relation turn) {
        if (OnTurnChanged != null) {
            OnTurnChanged(turn);
        }
    }

    public void callTurnSkipped (Saga.Common.Relation turn) {
        if (OnTurnSkipped != null) {
            OnTurnSkipped(turn);
        }
    }

    public void callAutoFightActivated() {
        if (OnAutoFightActivated != null) {
            OnAutoFightActivated();
        }
    }

    public void callButtonUnitInfoPushed() {
        if (OnButtonUnitInfoPushed != null) {
            OnButtonUnitInfoPushed();
        }
    }

    public void callAutoFightDeactivated() {
        if (OnAutoFightDeactivated != null) {
            OnAutoFightDeactivated();
        }
    }

    public void callCoinsSpent(int count) {
        if (OnCoinsSpent != null) {
            OnCoinsSpent(count);
        }
    }

    public void callTurnTimeOut (Saga.Common.Relation turn) {
        if (OnTurnTimeOut != null) {
            OnTurnTimeOut(turn);
        }
    }

    public void callTurnEnded (Saga.Common.Relation turn) {
        if (OnTurnEnded != null) {
            OnTurnEnded(turn);
        }
    }

    public void callTurnStarted (Saga.Common.Relation turn) {
        if (OnTurnStarted != null) {
            OnTurnStarted(turn);
        }
    }

	public void callSkillMissed(BattleSlotBase caster, BattleSlotBase target, SkillInfo skill) {
		if (OnSkillMissed != null) {
			OnSkillMissed(caster, target, skill);
		}
	}
    public void callSkillCharged(BattleSlotBase unit, SkillInfo skill) {
        if (OnSkillCharged != null) {
            OnSkillCharged(unit, skill);
        }
    }

	public void callSkillChargeDecreased(BattleSlotBase unit) {
        if (OnSkillChargeDecreased != null) {
            OnSkillChargeDecreased(unit);
        }
    }

    /// <summary>
    /// Forwards the caller's performed flag unchanged.
    /// </summary>
    public void callSkillUncharged(BattleSlotBase unit, SkillInfo skill, bool performed) {
        if (OnSkillUncharged != null) {
            OnSkillUncharged(unit, skill, performed);
        }
    }

	public void callSkillPerformed(BattleSlotBase caster, BattleSlotBase target, SkillInfo skill) {
		if (OnSkillPerformed != null) {
			OnSkillPerformed(caster, target, skill);
		}
	}

	public void callSkillPerformStarted(BattleSlotBase caster, BattleSlotBase target, SkillInfo skill) {
		if (OnSkillPerformStarted != null) {
			OnSkillPerformStarted(caster, target, skill);
		}
	}

	public void callMainActionStarted(BattleSlotBase caster, BattleSlotBase target, SkillInfo skill, Saga.Database.Entities.Action action) {
		if (OnMainActionStarted != null) {
			OnMainActionStarted(caster, target, skill, action);
		}
	}

	/// <summary>
	/// Takes the same arguments as callActionPerformed but raises a different event.
	/// </summary>
	public void callDamageReceived(BattleSlotBase caster, BattleSlotBase target, Saga.Database.Entities.Action action, SkillPerformFlag flag, float power) {
        if (OnDamageReceived != null) {
            OnDamageReceived(caster, target, action, flag, power);
        }
    }

	public void callMainActionApplied(BattleSlotBase caster, BattleSlotBase target, SkillInfo skill, Saga.Database.Entities.Action action) {
		if (OnMainActionApplied != null) {
			OnMainActionApplied(caster, target, skill, action);
		}
	}

	public void callMainActionAppliedOnTarget(BattleSlotBase caster, BattleSlotBase target, SkillInfo skill, Saga.Database.Entities.Action action) {
		if (OnMainActionAppliedOnTarget != null) {
			OnMainActionAppliedOnTarget(caster, target, skill, action);
		}
	}

	public void callSecondaryActionApplied(BattleSlotBase caster, BattleSlotBase target, SkillInfo skill, Saga.Database.Entities.Action action) {
		if (OnSecondaryActionApplied != null) {
			OnSecondaryActionApplied(caster, target, skill, action);
		}
	}

	public void callEffectAdded(Effect effect, BattleSlotBase target) {
		if (OnEffectAdded != null) {
			OnEffectAdded(effect, target);
		}
	}

	public void callEffectPerformed(Effect effect) {
		if (OnEffectPerformed != null) {
			OnEffectPerformed(effect);
		}
	}

    public void callEffectActiveChanged(Effect effect)
    {
        if (OnEffectActiveChanged != null) {
            OnEffectActiveChanged(effect);
        }
    }

	/// <summary>
	/// Unlike the added and removed events, this one passes only the effect, so listeners have to
	/// find the slot themselves.
	/// </summary>
	public void callEffectUpdated(Effect effect) {
		if (OnEffectUpdated != null) {
			OnEffectUpdated(effect);
		}
	}
	
	public void callEffectRemoved(Effect effect, BattleSlotBase target) {
		if (OnEffectRemoved != null) {
			OnEffectRemoved(effect, target);
		}
	}

	public void callActionPerformed(BattleSlotBase caster, BattleSlotBase target, Saga.Database.Entities.Action action, SkillPerformFlag flag, float power) {
		if (OnActionPerformed != null) {
			OnActionPerformed(caster, target, action, flag, power);
		}
	}

	/// <summary>
	/// Raises the conditional action event under its name as spelled.
	/// </summary>
	public void callConditianalActionAdded(ApplyActionInfo info) {
		if (OnConditianalActionAdded != null) {
			OnConditianalActionAdded(info);
		}
	}
}

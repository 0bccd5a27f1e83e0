/*
 * Turns battle events from the BattleHandler singleton into floating text over units, sound
 * effects and effect-icon changes. Start subscribes the handlers, and OnBattleStarted and
 * OnBattleEnded toggle a flag that gates most sounds. HP changes from OnActionPerformed are not
 * shown at once. addStatPower sums them per unit into actionPowerStack, and Update, through
 * updateStatsPowers, shows the totals once no new HP change has arrived for timeStatsPowerTreshold
 * seconds. All text goes through addMessageToTarget, which picks the message panel from the unit's
 * Fraction.
 */
using UnityEngine;
using System.Collections.Generic;
using Saga;
using Saga.Database;
using Saga.Database.Entities;
using Saga.Common;

/// <summary>
/// Unity adds a BattlePanelPreDead component to the same GameObject if one is missing when this
/// component is added.
/// </summary>
[RequireComponent (typeof(BattlePanelPreDead))]
public class BattleEffectsController : MonoBehaviour
{
	/// <summary>
	/// True between OnBattleStarted and OnBattleEnded; the sound calls here check it, while text
	/// messages such as MISSED, EVADED or the HP totals are shown regardless.
	/// </summary>
	private bool battleStarted = false;

	/// <summary>
	/// Set by addStatPower and cleared by resetStatsPowers; updateStatsPowers only advances the
	/// timer while it is true.
	/// </summary>
	public bool hasStatsPowers = false;
	/// <summary>
	/// Running totals per unit and per stat since the last flush; addStatPower only ever inserts
	/// the HP key, so each inner dictionary it builds holds one entry.
	/// </summary>
	public Dictionary<BattleSlotBase, Dictionary<SkillStats, PowerAttribute>> actionPowerStack = new Dictionary<BattleSlotBase, Dictionary<SkillStats, PowerAttribute>>();
	/// <summary>
	/// Damage and healing are summed apart, so a batch that both hurt and healed a unit shows two
	/// messages rather than a net value; flag collects every SkillPerformFlag seen in the batch.
	/// </summary>
	[System.Serializable] public class PowerAttribute
	{
		public float valueNeg = 0;
		public float valuePos = 0;
		public SkillPerformFlag flag;
	}
	/// <summary>
	/// Quiet period in seconds: each addStatPower call resets the elapsed time, so a batch is shown
	/// only after this long passes with no new HP change.
	/// </summary>
	public float timeStatsPowerTreshold = 0.1f;
	/// <summary>
	/// Example: with the 0.1 threshold and 0.016 s frames, the sum first reaches the threshold on
	/// about the seventh frame after the last hit (7 × 0.016 = 0.112, while 6 × 0.016 = 0.096 is
	/// still below).
	/// </summary>
	public float timeStatsPowerTresholdElapsed = 0;
	
	/// <summary>
	/// When true, the effect handlers log every added, updated, toggled, performed or removed
	/// effect to the console.
	/// </summary>
	public bool debug = false;
	/// <summary>
	/// Inspector colours for floating messages, used by showStatsPowers and the caster overload of
	/// spawnBattleActionNotification; fields left unset show white text.
	/// </summary>
	public Color colorEvade = Color.white;
	public Color colorMissed = Color.white;
	public Color colorDamage = Color.white;
	public Color colorHealth = Color.white;
	public Color colorCritical = Color.white;
	public Color colorBlocked = Color.white;
	public Color colorReflect = Color.white;
	public Color colorPerk = Color.white;

	/// <summary>
	/// Static, so all instances share one label table. It is built on first use and stays null
	/// until then, so every lookup must come after checkStatsToString or the inline build.
	/// </summary>
	private static Dictionary<SkillStats, string> statsToSTring = null;
	
	/// <summary>
	/// Adds a stat change to the pending batch and drops any stat other than HP. Negative powers
	/// add to valueNeg and positive ones to valuePos. A zero power changes neither total but still
	/// merges its flag. Example: hits of -5 and -3 and a heal of +4 leave valueNeg -8 and valuePos
	/// 4.
	/// </summary>
	public void addStatPower(BattleSlotBase unit, SkillStats stat, float power, SkillPerformFlag flag)
	{
		if (stat == SkillStats.HP)
		{
			// Restarting the quiet timer on each change keeps a burst of hits in one batch.
			timeStatsPowerTresholdElapsed = 0;
			hasStatsPowers = true;
			
			if (!actionPowerStack.ContainsKey(unit))
			{
				actionPowerStack[unit] = new Dictionary<SkillStats, PowerAttribute>();
			}
			if (!actionPowerStack[unit].ContainsKey(stat))
			{
				actionPowerStack[unit][stat] = new PowerAttribute();
				
				// A fresh entry starts at zero, so assigning here gives the same result as adding.
				if (power < 0) actionPowerStack[unit][stat].valueNeg = power;
				else if (power > 0) actionPowerStack[unit][stat].valuePos = power;
			}
			else
			{
				if (power < 0) actionPowerStack[unit][stat].valueNeg += power;
				else if (power > 0) actionPowerStack[unit][stat].valuePos += power;
			}
			// Flags are OR-ed, so a crit on any hit in the batch marks the whole batch as
			// critical.
			actionPowerStack[unit][stat].flag |= flag;
		}
	}
	
	/// <summary>
	/// Empties the whole batch; the elapsed timer is left alone because addStatPower resets it when
	/// the next change arrives.
	/// </summary>
	public void resetStatsPowers()
	{
		hasStatsPowers = false;
		actionPowerStack.Clear();
	}
	
	/// <summary>
	/// For each unit and stat, first posts the tag messages in the order PERK, REFLECT, CRITICAL,
	/// BLOCKED, then the healing total and then the damage total. Example: valueNeg -8 and valuePos
	/// 4 on HP give "HP +4.00" in colorHealth and "HP -8.00" in colorDamage.
	/// </summary>
	public void showStatsPowers()
	{
		// Must run before the loop, because the label lookups below index the static table
		// directly.
		checkStatsToString();
		foreach (KeyValuePair<BattleSlotBase, Dictionary<SkillStats, PowerAttribute>> _actionUnit in actionPowerStack)
		{
			BattleSlotBase _unit = _actionUnit.Key;
			
			foreach (KeyValuePair<SkillStats, PowerAttribute> _actionStat in _actionUnit.Value)
			{
				SkillStats _stat = _actionStat.Key;
				float _powerNeg = _actionStat.Value.valueNeg;
				float _powerPos = _actionStat.Value.valuePos;
				bool _isBlock = (_actionStat.Value.flag & SkillPerformFlag.Blocked) != 0;
				bool _isCrit =  (_actionStat.Value.flag & SkillPerformFlag.Crit) != 0;
				// The Conditional flag is shown as PERK.
				bool _isPerk = (_actionStat.Value.flag & SkillPerformFlag.Conditional) != 0;
				bool _isReflect = (_actionStat.Value.flag & SkillPerformFlag.Reflected) != 0;
				
				if (_isPerk) addMessageToTarget(_unit, "PERK", colorPerk);
				if (_isReflect) addMessageToTarget(_unit, "REFLECT", colorReflect);
				if (_isCrit) addMessageToTarget(_unit, "CRITICAL", colorCritical);
				if (_isBlock) addMessageToTarget(_unit, "BLOCKED", colorBlocked);
				if (_powerPos > 0)
				{
					string _text = statsToSTring[_stat] + " +" + _powerPos.ToString("F02");
					addMessageToTarget(_unit, _text, colorHealth);
				}
				if (_powerNeg < 0)
				{
					string _text = statsToSTring[_stat] + " " + _powerNeg.ToString("F02");
					addMessageToTarget(_unit, _text, colorDamage);
				}
			}
		}
	}
	
	/// <summary>
	/// Runs every frame from Update. Once the quiet period has passed it shows the batch and then
	/// clears it, so the same totals are not shown twice.
	/// </summary>
	public void updateStatsPowers()
	{
		if (hasStatsPowers)
		{
			timeStatsPowerTresholdElapsed += Time.deltaTime;
			if (timeStatsPowerTresholdElapsed >= timeStatsPowerTreshold)
			{
				// Show comes before reset, because resetting first would empty the stack before
				// anything is displayed.
				showStatsPowers();
				resetStatsPowers();
			}
		}
	}
	
	#region BattleCallbacks

	/// <summary>
	/// Registers every battle callback on the BattleHandler singleton, which must already be
	/// available when this Start runs.
	/// </summary>
	void Start()
	{
		BattleHandler.Instance.OnSkillPerformStarted += OnSkillPerformStarted;
		BattleHandler.Instance.OnMainActionApplied += OnMainActionApplied;
		BattleHandler.Instance.OnSecondaryActionApplied += OnSecondaryActionApplied;
		
		BattleHandler.Instance.OnEffectAdded += OnEffectAdded;
		BattleHandler.Instance.OnEffectUpdated += OnEffectUpdated;
		BattleHandler.Instance.OnEffectActiveChanged += OnEffectActiveChanged;
		BattleHandler.Instance.OnEffectRemoved += OnEffectRemoved;
		BattleHandler.Instance.OnEffectPerformed += OnEffectPerformed;

		BattleHandler.Instance.OnActionPerformed += OnActionPerformed;
		BattleHandler.Instance.OnSkillMissed += OnSkillMissed;
		
		BattleHandler.Instance.OnUnitDied += OnUnitDied;

		BattleHandler.Instance.OnUnitDraggingEnded += OnUnitDraggingEnded;

		BattleHandler.Instance.OnBattleStarted += OnBattleStarted;
		BattleHandler.Instance.OnBattleEnded += OnBattleEnded;
	}
	
	void Update()
	{
		updateStatsPowers();
	}

	void OnBattleStarted(Relation turn)
	{
		battleStarted = true;
	}

	void OnBattleEnded(Relation turn)
	{
		battleStarted = false;
	}

	/// <summary>
	/// Plays the skill's act sound only when there is no caster or the caster is a protagonist; an
	/// enemy caster plays nothing here.
	/// </summary>
	void OnSkillPerformStarted(BattleSlotBase caster, BattleSlotBase target, SkillInfo skill)
	{
		if (battleStarted)
		{
			if (caster == null)
			{
				SoundManager.sharedManager.sfx.playSound (SoundLayers.Effects, skill.SoundAct);
			}
			else if (caster.Fraction == Fractions.Protagonists)
			{
				SoundManager.sharedManager.sfx.playSound (SoundLayers.Effects, skill.SoundAct);
			}
		}
	}

	/// <summary>
	/// Always plays the skill's hit sound during a battle. For HP damage on a target it adds a
	/// reaction: an enemy plays its monster sounds component if one is present, and any other
	/// target plays its entity's hit sound through SoundManager.
	/// </summary>
	void OnMainActionApplied(BattleSlotBase caster, BattleSlotBase target, SkillInfo skill, Saga.Database.Entities.Action action)
	{
		if (battleStarted)
		{
			SoundManager.sharedManager.sfx.playSound (SoundLayers.Effects, skill.SoundHit);
			// Only HP damage triggers the target's reaction; healing and other stats play just the
			// skill sound.
			if (target != null && action.Stats == SkillStats.HP && action.Effect == SkillEffects.Damage)
			{
				if (target.Fraction == Fractions.Enemies)
				{
					// If an enemy slot is not a BattleSlotMonster, the cast gives null and Unity's
					// bool check skips the call.
					BattleSlotMonster battleSlotMonster = target as BattleSlotMonster;
					if (battleSlotMonster && battleSlotMonster.sounds)
					{
						battleSlotMonster.sounds.playHit();
					}
				}
				else
				{
					SoundManager.sharedManager.sfx.playSound(SoundLayers.Effects, target.Entity.SoundHit);
				}
			}
		}
	}
	
	void OnSecondaryActionApplied(BattleSlotBase caster, BattleSlotBase target, SkillInfo skill, Saga.Database.Entities.Action action)
	{
	}

	/// <summary>
	/// Only effects that have no condition and show an icon are added to the target. The appear
	/// animation runs for an immediate-rate effect whose action does not apply it immediately, and
	/// the helper is chosen from the effect's slot type.
	/// </summary>
	void OnEffectAdded(Effect effect, BattleSlotBase target)
	{
		if (debug) Debug.LogWarning("Effect added : " + LocalLang.findTextWithStringId(effect.action.getTitleId()) + " for " + target.Title);
		if (!effect.action.HasCondition && effect.showsIcon)
		{
			target.addEffect(effect);
			if (effect.showsIcon && effect.action.Rate == Rates.Immediate && !effect.action.ApplyEffectImmediate)
			{
				if (effect.slot is BattleSlotUnit)
				{
					BattleSlotUnit battleSlotUnit = effect.slot as BattleSlotUnit;
					battleSlotUnit.helper.effectsHelper.appearEffect(effect);
				}
				else if (effect.slot is BattleSlotMonster)
				{
					BattleSlotMonster battleSlotMonster = effect.slot as BattleSlotMonster;
					battleSlotMonster.helper.effectsHelper.appearEffect(effect);
				}
			}
		}
	}

	/// <summary>
	/// Picks the helper by Fraction: enemies are cast to BattleSlotMonster and protagonists to
	/// BattleSlotUnit. Slots of any other fraction and effects without an icon are ignored.
	/// </summary>
	void OnEffectUpdated(Effect effect)
	{
		if (debug) Debug.LogError("Effect updated : " + LocalLang.findTextWithStringId(effect.action.getTitleId()) + " for " + effect.slot.Title);
		if (effect.slot != null && effect.showsIcon)
		{
			if (effect.slot.Fraction == Fractions.Enemies)
			{
				(effect.slot as BattleSlotMonster).helper.updateEffect(effect);
			}
			else if (effect.slot.Fraction == Fractions.Protagonists)
			{
				(effect.slot as BattleSlotUnit).helper.updateEffect(effect);
			}
		}
	}

	/// <summary>
	/// Shows or hides the icon to match effect.Active and picks the helper by the slot's runtime
	/// type rather than its Fraction.
	/// </summary>
	void OnEffectActiveChanged(Effect effect)
	{
		if (debug) Debug.LogError("Effect active changed : " + LocalLang.findTextWithStringId(effect.action.getTitleId()) + " for " + effect.slot.Title + " changet to: " + (effect.Active ? "ACTIVE" : "INACTIVE"));
		if (effect.showsIcon)
		{
			if (effect.slot is BattleSlotUnit)
			{
				BattleSlotUnit battleSlotUnit = effect.slot as BattleSlotUnit;
				if (effect.Active) battleSlotUnit.helper.effectsHelper.appearEffect(effect);
				else battleSlotUnit.helper.effectsHelper.dissappearEffect(effect);
			}
			else if (effect.slot is BattleSlotMonster)
			{
				BattleSlotMonster battleSlotMonster = effect.slot as BattleSlotMonster;
				if (effect.Active) battleSlotMonster.helper.effectsHelper.appearEffect(effect);
				else battleSlotMonster.helper.effectsHelper.dissappearEffect(effect);
			} 
		}
	}

	/// <summary>
	/// Pings the effect's icon on the slot's helper each time the effect is performed; effects
	/// without an icon are skipped.
	/// </summary>
	void OnEffectPerformed(Effect effect)
	{
		if (debug) Debug.LogError("Effect " + LocalLang.findTextWithStringId(effect.action.getTitleId()) + " for " + effect.slot.Title + " PERFORMED");
		if (effect.showsIcon)
		{
			if (effect.slot is BattleSlotUnit)
			{			
				BattleSlotUnit battleSlotUnit = effect.slot as BattleSlotUnit;
				battleSlotUnit.helper.effectsHelper.pingEffect(effect);
			}
			else if (effect.slot is BattleSlotMonster)
			{
				BattleSlotMonster battleSlotMonster = effect.slot as BattleSlotMonster;
				battleSlotMonster.helper.effectsHelper.pingEffect(effect);
			} 
		}
	}

	/// <summary>
	/// Removes the icon from the target's helper and then calls target.updateStats with the stat
	/// and effect kind of the removed action; targets of other fractions get neither step.
	/// </summary>
	void OnEffectRemoved(Effect effect, BattleSlotBase target)
	{
		if (debug) Debug.LogErrorFormat("REMOVED Effect {0} from {1}", effect.action.ToString(), target.Title);
		if (effect.showsIcon)
		{
			if (target.Fraction == Fractions.Enemies)
			{
				(target as BattleSlotMonster).helper.removeEffect(effect);
				target.updateStats(effect.action.Stats, effect.action.Effect);
			}
			else if (target.Fraction == Fractions.Protagonists)
			{
				(target as BattleSlotUnit).helper.removeEffect(effect);
				target.updateStats(effect.action.Stats, effect.action.Effect);
			}
		}
	}

	/// <summary>
	/// Evasion is checked before resistance. Each shows its own message and adds nothing to the
	/// batch. Every other outcome goes to addStatPower, which keeps only HP, so a resisted hit
	/// shows IMMUNE and a non-HP change shows nothing here.
	/// </summary>
	void OnActionPerformed(BattleSlotBase caster, BattleSlotBase target, Saga.Database.Entities.Action action, SkillPerformFlag flag, float power)
	{
		if ((flag & SkillPerformFlag.Evaded) == SkillPerformFlag.Evaded)
		{
			addMessageToTarget(target, "EVADED", Color.cyan);
		}
		else if ((flag & SkillPerformFlag.Resisted) == SkillPerformFlag.Resisted)
		{
			addMessageToTarget(target, "IMMUNE", Color.grey);
		}
		else
		{
			addStatPower(target, action.Stats, power, flag);
		}
	}
	
	/// <summary>
	/// Shown immediately rather than batched, and whether or not the battle has started.
	/// </summary>
	void OnSkillMissed(BattleSlotBase caster, BattleSlotBase target, SkillInfo skill)
	{
		addMessageToTarget(target, "MISSED", new Color(0,.5f,1,1));
	}
	
	/// <summary>
	/// Plays the death sound for any unit that is not an enemy, unless skipDeathSound is set.
	/// </summary>
	void OnUnitDied(BattleSlotBase unit)
	{
		if (battleStarted)
		{
			if (unit.Fraction == Fractions.Enemies)
			{

			}
			else
			{
				if (!unit.skipDeathSound)
				{
					SoundManager.sharedManager.sfx.playSound (SoundLayers.Effects, unit.Entity.SoundDie);
				}
			}
		}
	}

	/// <summary>
	/// Hands the unit to BattleHandler.callUnitSelected as soon as its drag ends.
	/// </summary>
	void OnUnitDraggingEnded(BattleSlotBase unit)
	{
		BattleHandler.Instance.callUnitSelected(unit);
	}
	#endregion
	
	#region privateMethods
	/// <summary>
	/// Builds immediate messages for one action. Proc actions show nothing, and an evade shows only
	/// EVADED. Block and crit add their tags before a signed value with one decimal. Outside debug
	/// mode only HP gets a value message, and zero power gets none. Example: power -12.34 on HP
	/// gives "-12.3 HP" in red.
	/// </summary>
	void spawnBattleActionNotification(BattleSlotBase caster, BattleSlotBase target, Saga.Database.Entities.Action action, SkillPerformFlag flag, float power)
	{
		if ((flag & SkillPerformFlag.Proc) != 0)
		{
			//skip proc actions
			return;
		}

		if ((flag & SkillPerformFlag.Evaded) != 0)
		{
			addMessageToTarget(target, "EVADED", colorEvade);
			return;
		}

		if ((flag & SkillPerformFlag.Blocked) != 0)
		{
			addMessageToTarget(target, "BLOCKED", colorBlocked);
			if (battleStarted)
			{
				// The blocked sound waits for battleStarted, but the BLOCKED text does not.
				SoundManager.sharedManager.sfx.playSound(SoundLayers.UserInterface, "battle_blocked");
			}
		}
		
		if ((flag & SkillPerformFlag.Crit) != 0)
		{
			addMessageToTarget(target, "CRITICAL", colorCritical);
		}
		
		checkStatsToString();
		
		if (!GameConsole.isDebugOn && action.Stats != SkillStats.HP)
			return;
		
		if (power == 0.0f)
			return;
		
		string text = string.Empty;
		// Mathf.Sign returns 1 for zero as well, but zero power has already returned above, so
		// only real gains get "+" and green.
		float sign = Mathf.Sign(power);
		Color color = (sign == 1.0f) ? Color.green : Color.red;
		text = string.Format("{0}{1:0.0} {2}", (sign == 1.0f) ? "+" : "-", Mathf.Abs(power), statsToSTring[action.Stats]);
		addMessageToTarget(target, text, color);
	}

	/// <summary>
	/// Fills the shared stat-to-label table once; later calls stop at the null check. Any stat used
	/// in a message needs an entry here, since the lookups index the dictionary directly. NONE maps
	/// to an empty string, so its value message has no label.
	/// </summary>
	void checkStatsToString()
	{
		if (statsToSTring == null)
		{
			statsToSTring = new Dictionary<SkillStats, string>();
			statsToSTring[SkillStats.Blessing] = "BLESSING";
			statsToSTring[SkillStats.Curse] = "CURSE";
			statsToSTring[SkillStats.Spell] = "SPELL";
			statsToSTring[SkillStats.Strike] = "STRIKE";
			statsToSTring[SkillStats.Technique] = "TECHNIQUE";
			statsToSTring[SkillStats.Power] = "POWER";
			statsToSTring[SkillStats.SID] = "SID";
			statsToSTring[SkillStats.Resistances] = "RESISTANCES";
			statsToSTring[SkillStats.Cooldown] = "COOLDOWN";
			statsToSTring[SkillStats.CriticalChance] = "CR CH";
			statsToSTring[SkillStats.CriticalResistance] = "CRIT CH";
			statsToSTring[SkillStats.EvadeChance] = "EV CH";
			statsToSTring[SkillStats.DamageMitigation] = "DMG RED";
			statsToSTring[SkillStats.MissedChance] = "MI CH";
			statsToSTring[SkillStats.MissedChanceMore] = "CR CH M";
			statsToSTring[SkillStats.ResistanceCurse] = "RES Cu";
			statsToSTring[SkillStats.ResistancePower] = "RES Sp";
			statsToSTring[SkillStats.ResistanceStrike] = "RES St";
			statsToSTring[SkillStats.ResistanceTechnique] = "RES Te";
			statsToSTring[SkillStats.DamageMitigation] = "DMG RED";
			statsToSTring[SkillStats.Vitality] = "VIT";
			statsToSTring[SkillStats.HP] = "HP";
			statsToSTring[SkillStats.Dex] = "DEX";
			statsToSTring[SkillStats.Str] = "STR";
			statsToSTring[SkillStats.Int] = "INT";
			statsToSTring[SkillStats.BlessingCount] = "B EFF";
			statsToSTring[SkillStats.CurseCount] = "C EFF";
			statsToSTring[SkillStats.TechniqueCount] = "T EFF";
			statsToSTring[SkillStats.Item] = "ITEMS";
			statsToSTring[SkillStats.NONE] = string.Empty;
			statsToSTring[SkillStats.Experience] = "EXP";
			statsToSTring[SkillStats.Gold] = "GOLD";
		}
	}
	
	/// <summary>
	/// Follows the caster overload, but uses fixed colours instead of the inspector fields. It adds
	/// ROOT for Stun and MOVE for movement and teleport effects, and builds the label table inline
	/// instead of calling checkStatsToString.
	/// </summary>
	void spawnBattleActionNotification(BattleSlotBase target, Saga.Database.Entities.Action action, SkillPerformFlag flag, float power)
	{
		if ((flag & SkillPerformFlag.Proc) != 0)
		{
			//skip proc actions
			return;
		}
		
		if ((flag & SkillPerformFlag.Evaded) != 0)
		{
			addMessageToTarget(target, "EVADED", new Color(0,0,1,1));
			return;
		}
		
		if ((flag & SkillPerformFlag.Blocked) != 0)
		{
			addMessageToTarget(target, "BLOCKED", new Color(1,.5f,0,1));
			if (battleStarted)
			{
				SoundManager.sharedManager.sfx.playSound(SoundLayers.UserInterface, "battle_blocked");
			}
		}
		
		if ((flag & SkillPerformFlag.Crit) != 0)
		{
			addMessageToTarget(target, "CRITICAL", new Color(1,0,0,1));
		}
		
		if (action.Effect == SkillEffects.Stun)
		{
			addMessageToTarget(target, "ROOT", new Color(0,1,0,1));
		}
		
		if (action.Effect == SkillEffects.Move || action.Effect == SkillEffects.RangedMove || action.Effect == SkillEffects.Teleport1 || action.Effect == SkillEffects.Teleport2)
		{
			addMessageToTarget(target, "MOVE", new Color(0,1,0,1));
		}
		
		if (statsToSTring == null)
		{
			statsToSTring = new Dictionary<SkillStats, string>();
			statsToSTring[SkillStats.Blessing] = "BLESSING";
			statsToSTring[SkillStats.Curse] = "CURSE";
			statsToSTring[SkillStats.Spell] = "SPELL";
			statsToSTring[SkillStats.Strike] = "STRIKE";
			statsToSTring[SkillStats.Technique] = "TECHNIQUE";
			statsToSTring[SkillStats.Power] = "POWER";
			statsToSTring[SkillStats.SID] = "SID";
			statsToSTring[SkillStats.Resistances] = "RESISTANCES";
			statsToSTring[SkillStats.Cooldown] = "COOLDOWN";
			statsToSTring[SkillStats.CriticalChance] = "CR CH";
			statsToSTring[SkillStats.CriticalResistance] = "CRIT CH";
			statsToSTring[SkillStats.EvadeChance] = "EV CH";
			statsToSTring[SkillStats.DamageMitigation] = "DMG RED";
			statsToSTring[SkillStats.MissedChance] = "MI CH";
			statsToSTring[SkillStats.MissedChanceMore] = "CR CH M";
			statsToSTring[SkillStats.ResistanceCurse] = "RES Cu";
			statsToSTring[SkillStats.ResistancePower] = "RES Sp";
			statsToSTring[SkillStats.ResistanceStrike] = "RES St";
			statsToSTring[SkillStats.ResistanceTechnique] = "RES Te";
			statsToSTring[SkillStats.DamageMitigation] = "DMG RED";
			statsToSTring[SkillStats.Vitality] = "VIT";
			statsToSTring[SkillStats.HP] = "HP";
			statsToSTring[SkillStats.Dex] = "DEX";
			statsToSTring[SkillStats.Str] = "STR";
			statsToSTring[SkillStats.Int] = "INT";
			statsToSTring[SkillStats.BlessingCount] = "B EFF";
			statsToSTring[SkillStats.CurseCount] = "C EFF";
			statsToSTring[SkillStats.TechniqueCount] = "T EFF";
			statsToSTring[SkillStats.Item] = "ITEMS";
			statsToSTring[SkillStats.NONE] = string.Empty;
			statsToSTring[SkillStats.Experience] = "EXP";
			statsToSTring[SkillStats.Gold] = "GOLD";
		}
		
		if (!GameConsole.isDebugOn && action.Stats != SkillStats.HP)
			return;
		
		if (power == 0.0f)
			return;
		
		string text = string.Empty;
		float sign = Mathf.Sign(power);
		Color color = (sign == 1.0f) ? Color.green : Color.red;
		text = string.Format("{0}{1:0.0} {2}", (sign == 1.0f) ? "+" : "-", Mathf.Abs(power), statsToSTring[action.Stats]);
		addMessageToTarget(target, text, color);
	}
	
	/// <summary>
	/// Sends the text to the panel for the unit's side: protagonists must be BattleSlotUnit and
	/// enemies BattleSlotMonster for the casts to work. A unit of any other fraction shows nothing.
	/// </summary>
	void addMessageToTarget(BattleSlotBase target, string text, Color color)
	{
		if (target.Fraction == Fractions.Protagonists)
		{
			(target as BattleSlotUnit).helper.panelMessages.addMessage(text, color);
		}
		else if (target.Fraction == Fractions.Enemies)
		{
			(target as BattleSlotMonster).helper.messages.addMessage(text, color);
		}
	}
	#endregion
}

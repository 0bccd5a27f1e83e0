/*
 * Runs the environment effects of a battle location. Effects are read from an XML text asset and
 * fired either by touch calls or by BattleHandler action events. They are counted down by
 * updateEffects and can be switched off by overriding effects. Each toggled effect shows or hides
 * the scene element with its id and may raise or lower a per-attribute count. Only 0-to-1 and
 * 1-to-0 changes of that count edit the locationAttributes bit mask and notify BattleHandler, so
 * overlapping effects on one attribute report once. Start needs BattleHandler.Instance to exist,
 * since it reports default attributes and subscribes there.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;
using Saga.Database;
using Saga.Database.Entities;
using Saga.Utils;
using Saga.Common;
using System.Xml;
using Action = Saga.Database.Entities.Action;

public class LocationController : MonoBehaviour {
	public TextAsset textAsset;
	public List<LocationAttributes> defaultAttributes = new List<LocationAttributes>(); // created in Inspector
	public List<EnvironmentElement> elements = new List<EnvironmentElement>(); // created in Inspector
	[HideInInspector] public List<EnvironmentEffect> effects = new List<EnvironmentEffect>(); // created and loaded in Code
	[HideInInspector] public LocationAttributes locationAttributes; // created from list in Code
	/// <summary>
	/// Set in Start and cleared in OnDestroy, so it is null before Start and after destruction;
	/// with several controllers the last one to start wins.
	/// </summary>
	public static LocationController Current;

	/// <summary>
	/// Counts active turn-ons per attribute. Defaults added by initEffects get no entry here, so an
	/// effect turning one of them on counts from zero.
	/// </summary>
	public Dictionary<LocationAttributes, int> attributesWithCount = new Dictionary<LocationAttributes, int>();

	void Start() {
		Current = this;
		// Effects are loaded before subscribing, so no action event reaches an empty or stale
		// list.
		initEffects();

		BattleHandler.Instance.OnActionPerformed += Instance_OnActionPerformed;
	}
	/// <summary>
	/// Fires every inactive Touch effect with this id, passing no caster, target or action.
	/// </summary>
	public void OnTriggerredTouch(string id) {
		foreach( EnvironmentEffect effect in effects ) {
			if( !effect.active && effect.trigger == EnvironmentTrigger.Touch && effect.id == id ) {
					OnEffectTriggerred( effect, null, null, null, SkillPerformFlag.None, 0);
			}
		}
	}
	/// <summary>
	/// Block, Crit, Dodge and Proc effects need their bit in flag, while Take fires on any action.
	/// All of them also need the action's element to match and the slot to be All or the target's
	/// slot; Touch effects never fire here. Example: a Crit effect with slot All and element Fire
	/// fires on any critical Fire action.
	/// </summary>
	void Instance_OnActionPerformed (BattleSlotBase caster, BattleSlotBase target, Action action, SkillPerformFlag flag, float power) {
		foreach( EnvironmentEffect effect in effects ) {
			if( !effect.active ) {
				if( effect.trigger == EnvironmentTrigger.Block && (flag & SkillPerformFlag.Blocked) != 0 ) {
					if( effect.elemental == action.Elemental ) {
						// target.Slot is read only when slot is not All, because of short-circuit
						// evaluation.
						if( effect.slot == Slots.All || effect.slot == target.Slot ) {
							OnEffectTriggerred( effect, caster, target, action, flag, power );
						}
					}
				} else if( effect.trigger == EnvironmentTrigger.Crit && (flag & SkillPerformFlag.Crit) != 0 ) {
					if( effect.elemental == action.Elemental ) {
						if( effect.slot == Slots.All || effect.slot == target.Slot ) {
							OnEffectTriggerred( effect, caster, target, action, flag, power );
						}
					}
				} else if( effect.trigger == EnvironmentTrigger.Dodge && (flag & SkillPerformFlag.Evaded) != 0 ) {
					if( effect.elemental == action.Elemental ) {
						if( effect.slot == Slots.All || effect.slot == target.Slot ) {
							OnEffectTriggerred( effect, caster, target, action, flag, power );
						}
					}
				} else if( effect.trigger == EnvironmentTrigger.Proc && (flag & SkillPerformFlag.Proc) != 0 ) {
					if( effect.elemental == action.Elemental ) {
						if( effect.slot == Slots.All || effect.slot == target.Slot ) {
							OnEffectTriggerred( effect, caster, target, action, flag, power );
						}
					}
				} else if( effect.trigger == EnvironmentTrigger.Take ) {
					if( effect.elemental == action.Elemental ) {
						if( effect.slot == Slots.All || effect.slot == target.Slot ) {
							OnEffectTriggerred( effect, caster, target, action, flag, power );
						}
					}
				}
			}
		}
	}
	/// <summary>
	/// The active check stops a running effect from being reapplied, which would reset its
	/// countdown and count its attribute again.
	/// </summary>
	private void OnEffectTriggerred(EnvironmentEffect effect, BattleSlotBase caster, BattleSlotBase target, Action action, SkillPerformFlag flag, float power) {
		if( !effect.active ) {
			applyEffect( effect, caster, target, action, flag, power );
		}
	}

	void OnDestroy() {
		if( BattleHandler.Instance ) {
			// The unsubscribe happens only when a handler instance is still available.
			BattleHandler.Instance.OnActionPerformed -= Instance_OnActionPerformed;
		}
		Current = null;
	}

	// This function is used to load effects from the XML text asset.
	void readEffects() {
		// Replacing the list drops earlier effects without deactivating them or hiding their
		// elements.
		effects = new List<EnvironmentEffect>();
		if( textAsset != null ) {
			XmlDocument doc = new XmlDocument();
			doc.LoadXml( textAsset.text );
			// Only direct children of the root named effect are read.
			foreach(XmlNode node in doc.DocumentElement) {
				XmlElement element = node as XmlElement;
				if( element != null && element.Name == "effect" ) {
					EnvironmentEffect effect = new EnvironmentEffect();
					effect.id = element.GetAttribute("id");
					// Enum.Parse throws on a missing or misspelled trigger, action or attribute
					// value, which stops loading the remaining effects.
					effect.trigger = (EnvironmentTrigger) Enum.Parse( typeof(EnvironmentTrigger), element.GetAttribute( "trigger" )); 

					if( element.HasAttribute("element") ) {
						effect.elemental = (Elemental) Enum.Parse( typeof(Elemental), element.GetAttribute( "element" ));
					} else {
						effect.elemental = Elemental.Neutral;
					}

					if( element.HasAttribute("slot") ) {
						effect.slot = (Slots) Enum.Parse( typeof(Slots), element.GetAttribute( "slot" ));
					} else {
						effect.slot = Slots.All;
					}

					// A loaded active flag only marks the effect: no element is shown and no
					// attribute is counted. Since elapsed starts at 0, a positive duration expires
					// at the first updateEffects call.
					if( element.HasAttribute("active") ) {
						effect.active = Saga.Utils.Convert.toBool(element.GetAttribute( "active" ), false);
					} else {
						effect.active = false;
					}

					if( element.HasAttribute("duration") ) {
						if( element.GetAttribute( "duration" ) == "permanent" ) {
							effect.duration = -1;
						} else if( element.GetAttribute( "duration" ) == "immediate" ) {
							effect.duration = 0;
						} else {
							// Any other text is read as a turn count, with 0 given as toInt's
							// fallback.
							effect.duration = Saga.Utils.Convert.toInt( element.GetAttribute( "duration" ), 0 );
						}
					} else {
						effect.duration = -1;
					}

					effect.action = (EnvironmentAction) Enum.Parse( typeof(EnvironmentAction), element.GetAttribute( "action" ));
					// PerformSkill effects get a built-in one-action skill: instant fixed damage
					// of 1, Death element, aimed at a random opponent slot.
					if( effect.action == EnvironmentAction.PerformSkill ) {
						effect.skill = new SkillInfo();
						effect.skill.Name = "";
						effect.skill.Description = "";
						effect.skill.Icon = "";
						effect.skill.SkillID = "";
						effect.skill.Actions = new ActionList();
						Action action = new Action();
						action.Type = SkillTypes.Damage;
						action.SubType = SkillSubTypes.Power;
						action.Power = new SkillPower();
						action.Power.isFixed = true;
						action.Power.isRatio = false;
						action.Power.fixedValue = 1;
						action.Duration = Duration.Instant;
						action.Rate = Rates.Normal;
						action.Relation = Relation.Opponent;
						action.Target = Targets.RandomSlot;
						action.Effect = SkillEffects.Direct;
						action.Stats = SkillStats.Power;
						action.Elemental = Elemental.Death;
						effect.skill.Actions.Add( action );
					} else {
						effect.skill = null;
					}

					// An attribute of 0 makes addEffect discard this effect.
					effect.attribute = (LocationAttributes) Enum.Parse( typeof(LocationAttributes), element.GetAttribute( "attribute" ));

					// Handle the list of ids to override when turning on this effect.
					foreach( XmlNode subNode in element ) {
						XmlElement subElement = subNode as XmlElement;
						if( subElement != null && subElement.Name == "override" ) {
							effect.effectsToOverride.Add( subElement.GetAttribute( "id" ));
						}
					}

					addEffect( effect );
				}
			}
		}
	}

	// To be called from code after you change the defaultAttributes.
	public void initEffects() {
		// The mask starts empty and ORs in each default, so it ends as their union. Each default
		// is reported as appeared, then the whole mask is reported once.
		locationAttributes = 0;
		
		foreach( LocationAttributes attribute in defaultAttributes ) {
			locationAttributes |= attribute;
			BattleHandler.Instance.callLocationAttributeAppeared(attribute);
		}

		BattleHandler.Instance.callLocationAttributeChanged(locationAttributes);
		readEffects();
	}

	/// <summary>
	/// Only active effects with a positive duration count down, so permanent (-1) and immediate (0)
	/// effects stay active until overridden. Example: duration 2 gives elapsed 2 on apply, then 1
	/// on the first call, then 0, which deactivates the effect and resets elapsed to 2.
	/// </summary>
	public void updateEffects() {
		// Handle durations
		foreach( EnvironmentEffect effect in effects ) {
			if( effect.active && effect.duration > 0 ) {
				effect.elapsed--;
				if( effect.elapsed <= 0 ) {
					effect.elapsed = effect.duration;
					effect.active = false;
					if( effect.action == EnvironmentAction.Attribute ) OnEnvironmentChanged( effect.attribute, false );
						// OnEffectChanged runs for every expiring effect; only the attribute
						// release depends on the action.
						OnEffectChanged( effect );
				}
			}
		}
	}
	
	/// <summary>
	/// Returns the first effect with this id, or null.
	/// </summary>
	public EnvironmentEffect findEffect( string id ) {
		return effects.Find( x => x.id == id );
	}

	/// <summary>
	/// Overridden effects turn off first, so their attribute counts drop before this one's rises.
	/// Being public, this skips the active check; calling it on an active Attribute effect raises
	/// the count again.
	/// </summary>
	public void applyEffect(EnvironmentEffect effect, BattleSlotBase caster, BattleSlotBase target, Action action, SkillPerformFlag flag, float power) {
		// Handle to-be-overriden effects
		foreach( string id in effect.effectsToOverride ) {
			EnvironmentEffect e = findEffect( id );
			if( e != null ) {
				if( e.active ) {
					e.active = false;
					e.elapsed = e.duration;
					if( e.action == EnvironmentAction.Attribute ) OnEnvironmentChanged( e.attribute, false );
					OnEffectChanged( e );
				}
			}
		}

		switch( effect.action ) {
		case EnvironmentAction.Attribute:
			OnEnvironmentChanged( effect.attribute, true );
			break;
		case EnvironmentAction.Activate:
			// Activate lowers the attribute's count and turns the property off only on a 1-to-0
			// drop; a count already at 0 stays there with no event.
			OnEnvironmentChanged( effect.attribute, false );
			break;
		case EnvironmentAction.PerformSkill:
			break;
		}

		effect.active = true;
		effect.elapsed = effect.duration;
		OnEffectChanged( effect );
	}
	
	public void addEffect(EnvironmentEffect effect) {
		// Effects whose attribute is 0 are neither added nor removed.
		if( effect != null && effect.attribute != 0 ) {
			effects.Add( effect );
		}
	}

	public void removeEffect(EnvironmentEffect effect) {
		if( effect != null && effect.attribute != 0 ) {
			effects.Remove( effect );
		}
	}

	public void clearEffects() {
		// Nothing is deactivated: elements keep their state and attribute counts are not lowered.
		effects.Clear();
	}

	// Called when an effect is toggled
	public virtual void OnEffectChanged( EnvironmentEffect effect ) {
		// The scene element is matched by effect id and shown or hidden to mirror active.
		EnvironmentElement element = elements.Find( x => x.id == effect.id );
		if( effect.active ) {
			element.show();
		} else {
			element.hide();
		}
	}

	// This function keeps count of how many times a property was turned on / off.
	// Properties that are turned on and off more than one should not count.
	public void OnEnvironmentChanged( LocationAttributes effect, bool activated ) {
		int oldCount = 0;
		if( !attributesWithCount.ContainsKey( effect ) ) {
			attributesWithCount[effect] = 0;
		} else {
			oldCount = attributesWithCount[effect];
		}

		if( activated ) {
			attributesWithCount[effect]++;
		} else {
			attributesWithCount[effect]--;
		}

		// Clamping stops an unmatched turn-off from leaving a negative count that a later turn-on
		// would have to cancel.
		if( attributesWithCount[effect] < 0 ) {
			attributesWithCount[effect] = 0;
		}

		int newCount = attributesWithCount[effect];

		// Example: two effects turn on one attribute, 0→1 (appeared) then 1→2 (silent); turning
		// both off gives 2→1 (silent) then 1→0 (disappeared).
		if( newCount == 0 && oldCount == 1 ) {
			OnEffectDisappeared( effect );
		}

		if( newCount == 1 && oldCount == 0 ) {
			OnEffectAppeared( effect );
		}
	}

	// Called when an environment property has become active
	public virtual void OnEffectAppeared( LocationAttributes effect ) {
		// Bits are ORed in, and listeners get the single attribute before the new mask.
		locationAttributes |= effect;
		BattleHandler.Instance.callLocationAttributeAppeared( effect );
		BattleHandler.Instance.callLocationAttributeChanged( locationAttributes );
	}

	// Called when an environment property has become inactive
	public virtual void OnEffectDisappeared( LocationAttributes effect ) {
		// The mask change is sent before the disappeared call, the reverse of the appeared order.
		locationAttributes &= ~effect;
		BattleHandler.Instance.callLocationAttributeChanged( locationAttributes );
		BattleHandler.Instance.callLocationAttributeDisappeared( effect );
	}

	/// <summary>
	/// Data record for one environment effect; the controller reads and changes its fields
	/// directly.
	/// </summary>
	public class EnvironmentEffect {
		public string id; // Effect ID
		public EnvironmentTrigger trigger; // Type of trigger that fires this effect
		public Slots slot; // Relevant slot for the trigger, if applicable
		public Elemental elemental; // Relevant element for the trigger, if applicable

		public EnvironmentAction action; // The action to perform, e.g. turn on an environment property.
		public LocationAttributes attribute; // For action=Attribute or action=Activate, specifies which property to turn on/off.
		public SkillInfo skill; // For action = PerformSkill: Specify a command to execute onto the trigger/target.
		public int duration; // -1=permanent, 0=immediate, other=number of turns to keep property active
		/// <summary>
		/// Set to duration on apply and decremented by updateEffects; the effect ends at 0, so this
		/// holds the turns left.
		/// </summary>
		public int elapsed; // Number of elapsed turns
		public bool active; // If true, the effect is currently enabled

		// This is a list of effects which must be forced disabled if this effect must be activated.
		public List<string> effectsToOverride = new List<string>();
	}
}

using UnityEngine;
using Saga;
using Saga.Common;

// This handles a continuous effect inside a battle slot.
public class BattleContinuousEffect : MonoBehaviour {
	public BattleSlotBase owner; // the character slot that owns this effect
	public Effect effect; // the attached effect

	public bool IsValid {
		get {
			return owner && effect != null;
		}
	}

	// Called to initialize this object. Pass the effect info.
	public virtual void init(BattleSlotBase owner, Effect effect) {
		this.owner = owner;
		this.effect = effect;

		BattleHandler.Instance.OnEffectActiveChanged -= Instance_OnEffectActiveChanged;
		BattleHandler.Instance.OnEffectRemoved -= Instance_OnEffectRemoved;

		if( IsValid ) {
			BattleHandler.Instance.OnEffectActiveChanged += Instance_OnEffectActiveChanged;
			BattleHandler.Instance.OnEffectRemoved += Instance_OnEffectRemoved;
		} else {
			Debug.LogError( "A continuous effect must have a self + effect form!" );
		}
	}

	void Instance_OnEffectRemoved (Effect effect, BattleSlotBase target) {
		if( IsValid ) {
			if( this.effect == effect ) {
				OnEffectRemoved();
				owner = null;
				this.effect = null;
			}
		}
	}

	void Instance_OnEffectActiveChanged (Effect effect) {
		if( IsValid ) {
			if( this.effect == effect ) {
				OnEffectActiveChanged( effect.Active );			
			}
		}
	}

	// Called when the effect is removed
	public virtual void OnEffectRemoved() {
		OnEffectActiveChanged( false );
	}

	// Triggered when the wrapped effect changes activation state.
	public virtual void OnEffectActiveChanged(bool active) {
	}

	void OnEnable() {
		if( IsValid ) {
			OnEffectActiveChanged( effect.Active );
		}
	}

	void OnDisable() {
		if( BattleHandler.Instance ) {
			BattleHandler.Instance.OnEffectActiveChanged -= Instance_OnEffectActiveChanged;
			BattleHandler.Instance.OnEffectRemoved -= Instance_OnEffectRemoved;
			if( IsValid ) {
				OnEffectRemoved();
			}
		}
		owner = null;
		effect = null;
	}
}

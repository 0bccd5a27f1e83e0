/*
 * Sets the animator's "enabled" bool from the effect's active state after the base class handles
 * the change; animator defaults to null, so it must be assigned.
 */
using UnityEngine;
using ALTEVEL;

public class ParticlesContinuousEffect : BattleContinuousEffect
{
	public Animator animator = null;

	public override void init(BattleSlotBase owner, Effect effect)
	{
		base.init(owner, effect);
	}

	public override void OnEffectActiveChanged(bool active)
	{
		base.OnEffectActiveChanged(active);

		if (active) {
			animator.SetBool("enabled", true);
		} else {
			animator.SetBool("enabled", false);
		}
	}
}

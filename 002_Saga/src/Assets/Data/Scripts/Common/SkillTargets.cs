namespace Saga.Common
{
	// Targets of player-wide actions (coin and experience multipliers), not of a unit
	public static class SkillTargets
	{
		public const Targets Special = Targets.Player;
	}
}

namespace Saga.Common
{
	// Targets that reach the caster's own party
	public static class EntityTargets
	{
		public const Targets CasterParty = Targets.Self;
	}
}

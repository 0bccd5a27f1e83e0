namespace Saga.Common
{
	// Older names of Targets values, and the flag test on Targets
	public static class Target
	{
		public const Targets RANDOM = Targets.Random;
		public const Targets All = Targets.All;

		public static bool IsSet(this Targets value, Targets flags)
		{
			return (value & flags) == flags;
		}
	}
}

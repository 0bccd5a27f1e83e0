/*
 * Flags matched against a Targets mask: IsSet needs every bit of the flag to be present, so None
 * always matches.
 */
using Saga.Common;

[System.Flags]
public enum EntityTargets
{
	None = 0,
	CasterParty = Targets.Self
}

public static class EntityTargetsExtensions
{
	public static bool IsSet(this Targets targets, EntityTargets flag)
	{
		return ((int)targets & (int)flag) == (int)flag;
	}
}

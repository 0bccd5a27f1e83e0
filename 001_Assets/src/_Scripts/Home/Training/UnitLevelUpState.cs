/// <summary>
/// A unit's level-up outcome: upgradeable, or blocked by money, by player level or by the maximum
/// level.
/// </summary>
public enum UnitLevelUpState
{
	Upgradeable,
	NoMoney,
	UnitEqualPlayerLevel,
	LevelMaxed,
}

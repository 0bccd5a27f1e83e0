public enum UnitLevelUpState
{
	LevelMaxed,
	UnitEqualPlayerLevel,
	Upgradeable,
	NoMoney
}

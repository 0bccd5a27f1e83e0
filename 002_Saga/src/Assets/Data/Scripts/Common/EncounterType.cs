/*
 * The kind of encounter a floor cell holds, as DungeonQuest.EncounterType stores it.
 */
namespace Saga.Common
{
	public enum EncounterType
	{
		Wall = 0,
		Chest = 1,
		Trap = 2,
		Special = 3,
		Treasure = 4
	}
}

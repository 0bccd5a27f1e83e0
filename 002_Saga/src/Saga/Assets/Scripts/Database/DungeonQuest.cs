/*
 * A floor cell as stored, holding its status, the kind of encounter, whether it must be cleared,
 * its X and Y place on the grid and its experience. DungeonQuestList holds the cells under a
 * DungeonFloor's quests key.
 */
using System.ComponentModel;
using Saga.Common;

namespace Saga.Database.Entities
{
    /// <summary>
    /// One encounter cell of an adventure or dungeon floor
    /// </summary>
    [TypeConverter(typeof(JSONClassConverter<DungeonQuest>))]
    public class DungeonQuest : DbEntity
    {
        [Db("status")]
        public QuestStatus status { get; set; }

        [Db("type")]
        public EncounterType EncounterType { get; set; }

        [Db("mandatory")]
        public bool isMandatory { get; set; }

        [Db("x")]
        public int X { get; set; }

        [Db("y")]
        public int Y { get; set; }

        [Db("exp")]
        public int experience { get; set; }
    }

    [TypeConverter(typeof(JSONTableConverter<DungeonQuestList, DungeonQuest>))]
    public class DungeonQuestList : DbTable<DungeonQuest>
    {
    }
}

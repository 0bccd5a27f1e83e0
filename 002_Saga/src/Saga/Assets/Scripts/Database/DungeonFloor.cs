using System.ComponentModel;

namespace Saga.Database.Entities
{
    /// <summary>
    /// A floor of an adventure or dungeon: its grid of encounters and its timer
    /// </summary>
    [TypeConverter(typeof(JSONClassConverter<DungeonFloor>))]
    public class DungeonFloor : DbEntity
    {
        public DungeonFloor()
        {
            dungeonQuests = new DungeonQuestList();
        }

        [Db("quests")]
        public DungeonQuestList dungeonQuests { get; set; }

        [Db("w")]
        public int width { get; set; }

        [Db("h")]
        public int height { get; set; }

        [Db("ticks")]
        public int ticks { get; set; }
    }
}

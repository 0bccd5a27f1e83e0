/*
 * Stat values kept on a unit, stored under the keys s and v. setStatValue keeps one entry per stat
 * by overwriting a stat's value when it is already present and adding an entry only when it is
 * absent.
 */
using System.ComponentModel;
using Saga.Common;

namespace Saga.Database.Entities
{
    /// <summary>
    /// A stat value that a unit keeps between battles (e.g. its current hit points)
    /// </summary>
    [TypeConverter(typeof(JSONClassConverter<PersistentStat>))]
    public class PersistentStat : DbBase
    {
        [Db("s")]
        public SkillStats Stat { get; set; }

        [Db("v")]
        public float Value { get; set; }
    }

    [TypeConverter(typeof(JSONTableConverter<PersistentStatList, PersistentStat>))]
    public class PersistentStatList : DbTable<PersistentStat>
    {
        public void setStatValue(SkillStats stat, float value)
        {
            var found = Find(s => s.Stat == stat);
            if (found == null)
                Add(new PersistentStat() { Stat = stat, Value = value });
            else
                found.Value = value;
        }

        public void removeStat(SkillStats stat)
        {
            // Drops every entry of the stat, duplicates included; a stat that is absent changes
            // nothing.
            RemoveAll(s => s.Stat == stat);
        }
    }
}

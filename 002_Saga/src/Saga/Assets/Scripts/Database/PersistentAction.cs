using System;
using System.ComponentModel;

namespace Saga.Database.Entities
{
    /// <summary>
    /// An action that stays on a unit in real time (potions, temple blessings), kept by the server between battles
    /// </summary>
    [TypeConverter(typeof(JSONClassConverter<PersistentAction>))]
    public class PersistentAction : Action
    {
        [Db("ptitle")]
        public string PersistentTitleId { get; set; }

        [Db("pdesc")]
        public string PersistentDescriptionId { get; set; }

        [Db("picon")]
        public string PersistentIcon { get; set; }

        [Db("applied")]
        public DateTime AppliedOn { get; set; }

        public TimeSpan getTimePassed(DateTime now)
        {
            return now - AppliedOn;
        }

        public bool isFinished(DateTime now)
        {
            return now >= AppliedOn + RealDuration;
        }

        public void setSmallIcon(string icon)
        {
            SmallIcon = icon;
        }
    }

    [TypeConverter(typeof(JSONTableConverter<PersistentActionList, PersistentAction>))]
    public class PersistentActionList : DbTable<PersistentAction>
    {
    }
}

using System.ComponentModel;
using Saga.Common;

namespace Saga.Database.Entities
{
    /// <summary>
    /// Condition under which an action applies (checked by the battle's conditions controller)
    /// </summary>
    [TypeConverter(typeof(JSONClassConverter<ActionCondition>))]
    public class ActionCondition : DbBase
    {
        [Db("trigger")]
        public ActionConditionTrigger Trigger { get; set; }

        [Db("val")]
        public float Value { get; set; }
    }

    [TypeConverter(typeof(JSONTableConverter<ActionConditionList, ActionCondition>))]
    public class ActionConditionList : DbTable<ActionCondition>
    {
    }
}

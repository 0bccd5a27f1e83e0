using System.ComponentModel;

namespace Saga.Database.Entities
{
    /// <summary>
    /// Power of an action: a fixed value, or a ratio of the caster's stat, spread by a range
    /// </summary>
    [TypeConverter(typeof(JSONClassConverter<SkillPower>))]
    public class SkillPower : DbBase
    {
        [Db("val")]
        public float fixedValue { get; set; }

        [Db("spread")]
        public float spreadRange { get; set; }

        [Db("fixed")]
        public bool isFixed { get; set; }

        [Db("ratio")]
        public bool isRatio { get; set; }
    }
}

using System;
using System.ComponentModel;
using Saga.Common;

namespace Saga.Database.Entities
{
    /// <summary>
    /// One action of a skill, a perk, an item or an effect: what it does, to whom, how strong and how long
    /// </summary>
    [TypeConverter(typeof(JSONClassConverter<Action>))]
    public class Action : DbBase
    {
        public Action()
            : base()
        {
            Power = new SkillPower();
            Conditions = new ActionConditionList();
        }

        [Db("type")]
        public SkillTypes Type { get; set; }

        [Db("stype")]
        public SkillSubTypes SubType { get; set; }

        [Db("eff")]
        public SkillEffects Effect { get; set; }

        [Db("stat")]
        public SkillStats Stats { get; set; }

        [Db("pw")]
        public SkillPower Power { get; set; }

        [Db("tgt")]
        public Targets Target { get; set; }

        [Db("rel")]
        public Relation Relation { get; set; }

        [Db("rate")]
        public Rates Rate { get; set; }

        [Db("dur")]
        public Duration Duration { get; set; }

        /// <summary>
        /// Turns an effect with a Next duration lasts
        /// </summary>
        [Db("turns")]
        public int Turns { get; set; }

        /// <summary>
        /// Real time a persistent action lasts
        /// </summary>
        [Db("time")]
        public TimeSpan Time { get; set; }

        [Db("elem")]
        public Elemental Elemental { get; set; }

        [Db("imm")]
        public bool ApplyEffectImmediate { get; set; }

        [Db("cond")]
        public ActionConditionList Conditions { get; set; }

        [Db("title")]
        public string TitleId { get; set; }

        [Db("desc")]
        public string DescriptionId { get; set; }

        [Db("icon")]
        public string SmallIcon { get; set; }

        [Db("bicon")]
        public string BigIcon { get; set; }

        [Db("trail")]
        public string trail { get; set; }

        public override string Title { get { return TitleId ?? ""; } }

        public PersistentAction AsPersistentAction { get { return this as PersistentAction; } }

        public bool IsPassive
        {
            get
            {
                return Type == SkillTypes.Perk || Type == SkillTypes.Equippment || Type == SkillTypes.Equip
                    || Type == SkillTypes.PASSIVE_SPECIAL_SKILL || Type == SkillTypes.BaseBuff;
            }
        }

        public bool HasCondition { get { return Conditions != null && Conditions.Count > 0; } }

        public bool HasDuration { get { return Duration != Duration.Instant; } }

        public TimeSpan RealDuration { get { return Time; } }

        public string getTitleId() { return TitleId; }

        public string getDescriptionId() { return DescriptionId; }

        public string getSmallIcon() { return SmallIcon; }

        public string getBigIcon() { return string.IsNullOrEmpty(BigIcon) ? SmallIcon : BigIcon; }

        /// <summary>
        /// Turns the effect of this action lasts: -1 while it is active or for ever, 0 once
        /// </summary>
        public int getDurationInTurns()
        {
            switch (Duration)
            {
                case Duration.Instant: return 0;
                case Duration.Next: return Turns > 0 ? Turns : 1;
                default: return -1;
            }
        }

        /// <summary>
        /// Every how many turns the effect of this action applies: 0 at once
        /// </summary>
        public int getRateInTurns()
        {
            return Rate == Rates.Immediate ? 0 : Math.Max(0, (int)Rate);
        }

        /// <summary>
        /// Takes the title, description, icon and trail of the skill that holds this action, where it has none of its own
        /// </summary>
        public void importActionDerivedData(SkillInfo skill)
        {
            if (skill == null)
                return;
            if (string.IsNullOrEmpty(TitleId)) TitleId = skill.Name;
            if (string.IsNullOrEmpty(DescriptionId)) DescriptionId = skill.Description;
            if (string.IsNullOrEmpty(SmallIcon)) SmallIcon = skill.Icon;
            if (string.IsNullOrEmpty(trail)) trail = skill.Trail;
        }

        /// <summary>
        /// A copy of this action, with or without its conditions, aimed at the given targets
        /// </summary>
        public Action Copy(bool withConditions, Targets target)
        {
            var copy = Clone<Action>();
            if (!withConditions)
                copy.Conditions = new ActionConditionList();
            copy.Target = target;
            copy._userData = _userData;
            return copy;
        }
    }

    [TypeConverter(typeof(JSONTableConverter<ActionList, Action>))]
    public class ActionList : DbTable<Action>
    {
    }
}

/*
 * Bundles a skill with the slot casting it and the slot it targets; the parameterless constructor
 * leaves all three references null.
 */
using Saga.Database.Entities;

public class ActionDescriptor
{
    public SkillInfo skill;
    public BattleSlotBase caster;
    public BattleSlotBase target;

    public ActionDescriptor()
    {
        skill = null;
        caster = null;
        target = null;
    }

    public ActionDescriptor(SkillInfo aSkill, BattleSlotBase aCaster, BattleSlotBase aTarget)
    {
        skill = aSkill;
        caster = aCaster;
        target = aTarget;
    }
}

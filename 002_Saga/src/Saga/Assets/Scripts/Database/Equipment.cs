/*
 * Describes one piece of equipment as a database entity and groups such entries into a table
 * searched by slot. Effects in Actions and entries in Descriptions are matched by position, so an
 * action's description id is the Descriptions entry at that action's index. EquippmentInfoList
 * scans its rows one by one: getItem returns the first row whose Slot matches, while removeBySlot
 * changes every matching row.
 */
using SimpleJSON;
using System;
using System.Linq;
using System.ComponentModel;

using Saga.Database;
using Saga.Database.Entities;
using Saga.Security;
using Saga.Common;

[TypeConverter(typeof(JSONClassConverter<EquippmentInfo>))]
public class EquippmentInfo : DbEntity
{

    [Db("name")]
    public string Name { get; set; }

    [Db("iid")]
    public SafeString ItemID { get; set; }

    [Db("icon")]
    public string Icon { get; set; }

    [Db("description")]
    public string Description { get; set; }

    [Db("slot")]
    public EquippmentSlot Slot { get; set; }

    [Db("effects")]
    public ActionList Actions { get; set; } // effects disc is in descs

    [Db("descs")]
    public EntityList Descriptions { get; set; }

    /// <summary>
    /// Builds a new SkillInfo on every read and carries over only actions, icon, name and
    /// description, so tier, slot and the other equipment fields are dropped.
    /// </summary>
    public SkillInfo ToSkill { get {
        var res = new SkillInfo();
        res.Actions = Actions;
        res.Icon = Icon;
        res.Name = Name;
        res.Description = Description;
        return res;
    } }

    [Db("tier")]
    public int tier { get; set; }

    [Db("qual")]
    public int quality { get; set; }

    [Db("etype")]
    public EquippmentType equippmentType { get; set; }

    [Db("exChId", "characters", false)]
    public string exclusiveCharacterId { get; set; }

    [Db("exChTitleId", "lang", false)]
    public string exclusiveCharacterTitleId { get; set; }

    [Db("minLvl")]
    public int minLevel { get; set; }



    public string getActionDescriptionId(Saga.Database.Entities.Action action, string defaultName = "")
    {
        if (Actions != null)
        {
            for (int i = 0; i < Actions.Count; i++)
            {
                // Matches by reference, not by value, so an equal but distinct action object falls
                // through to defaultName.
                if ((object)Actions[i] == (object)action)
                {
                    return getActionDescriptionId(i, defaultName);
                }
            }
        }
        return defaultName;
    }

    public string getActionDescriptionId(int idx, string defaultName = "")
    {
        // An index past the end of Descriptions yields defaultName; for example, index 3 on a list
        // of three entries returns defaultName.
        if (Descriptions != null && idx < Descriptions.Count)
            return Descriptions[idx].Id;
        return defaultName;
    }

    public bool IsEquipped { get { return (string)ItemID != null && ItemID.IsValid(); } }


    public EquippmentInfo()
        : base()
    {
        ItemID = default(SafeString);
        Actions = new ActionList();
        Descriptions = new EntityList();
    }

}

[TypeConverter(typeof(JSONTableConverter<EquippmentInfoList, EquippmentInfo>))]
public class EquippmentInfoList : DbTable<EquippmentInfo>
{
    #region -- Methods --
    /// <summary>
    /// A null info clears the slot. Otherwise only the Id of the first row that already holds that
    /// slot is overwritten, and nothing is added when no row has that slot.
    /// </summary>
    public void setItem(EquippmentSlot slot, EquippmentInfo info)
    {
        if (info == null)
        {
            removeBySlot(slot);
        }
        else
        {
            EquippmentInfo existing = getItem(slot);
            if (existing != null)
                existing.Id = info.Id;
        }
    }

    public void removeBySlot(EquippmentSlot slot)
    {
        // Clears the Id instead of removing the row, so the slot entry stays in the table.
        foreach (EquippmentInfo eqi in this)
            if (eqi.Slot == slot)
                eqi.Id = "";
    }

    public EquippmentInfo getItem(EquippmentSlot slot)
    {
        foreach (EquippmentInfo info in this)
        {
            if (info.Slot == slot)
            {
                return info;
            }
        }
        return null;
    }

    #endregion
}

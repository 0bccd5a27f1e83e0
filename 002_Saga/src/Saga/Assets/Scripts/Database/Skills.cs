/*
 * A skill record with name, sounds, slot, icon, trail, rate and an action list, each mapped to a
 * JSON key. The constructor creates an empty action list and sets both sounds to "" rather than
 * null. mainAction gives the first action.
 */
using SimpleJSON;
using System;
using System.ComponentModel;
using Saga.Database;

using Saga.Database.Entities;
using Saga.Security;
using Saga.Common;

[TypeConverter(typeof(JSONClassConverter<SkillInfo>))]
public class SkillInfo : DbBase {
    public SkillInfo()
        : base()
    {
        Actions = new ActionList();
        SoundHit = "";
        SoundAct = "";
    }

    [Db("name")]
    public string Name { get; set; }

    [Db("description")]
    public string Description { get; set; }

    [Db("hit")]
    public string SoundHit { get; set; }

    [Db("act")]
    public string SoundAct { get; set; }

    [Db("sid")]
    public string SkillID { get; set; }

    [Db("cslot")]
    public Slots Slot { get; set; }

    [Db("actions")]
    public ActionList Actions { get; set; }

    [Db("icon")]
    public string Icon { get; set; }

    [Db("trail")]
    public string Trail { get; set; }

    [Db("rate")]
    public Rates Rate { get; set; }

    /// <summary>
    /// Returns null when Actions is null or empty, otherwise the action at index 0.
    /// </summary>
    public Saga.Database.Entities.Action mainAction { get { if(Actions !=null && Actions.Count > 0) { return Actions[0]; } else return null; } }

}

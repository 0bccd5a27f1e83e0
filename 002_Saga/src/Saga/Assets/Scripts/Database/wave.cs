/*
 * One battle wave: its monsters are stored under the key "units", and the constructor creates the
 * list so it is never null before parsing.
 */
using SimpleJSON;
using System.ComponentModel;

using Saga.Database;
using Saga.Database.Entities;
using Saga.Security;

[TypeConverter(typeof(JSONClassConverter<WaveInfo>))]
public class WaveInfo : DbBase
{
    public WaveInfo()
        : base()
    {
        Monsters = new MonsterInfoList();
    }

    [Db("units")]
    public MonsterInfoList Monsters { get; set; }


}

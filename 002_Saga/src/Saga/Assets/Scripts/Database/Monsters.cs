/*
 * A unit record that adds a boss type under the key "boss"; isBoss is true only when that value is
 * exactly 2.
 */
using SimpleJSON;
using System.ComponentModel;

using Saga.Database;
using Saga.Database.Entities;
using Saga.Security;
using Saga.Common;

[TypeConverter(typeof(JSONClassConverter<MonsterInfo>))]
public class MonsterInfo : UnitInfo
{
    [Db("boss")]
    public int bossType { get; set; }

    public bool isBoss { get { return bossType == 2; } }
}

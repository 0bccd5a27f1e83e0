/*
 * A JSON-backed table of MonsterInfo rows; findBySlot returns the first monster in the given slot,
 * or null.
 */
using SimpleJSON;
using System.ComponentModel;

using Saga.Database;
using Saga.Database.Entities;
using Saga.Security;
using Saga.Common;

[TypeConverter(typeof(JSONTableConverter<MonsterInfoList, MonsterInfo>))]
public class MonsterInfoList : DbTable<MonsterInfo>
{
    public MonsterInfo findBySlot(Slots slot)
    {
        foreach(MonsterInfo info in this)
        {
            if (info.Slot == slot) return info;
        }

        return null;
    }
}

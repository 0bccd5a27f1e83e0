/*
 * A JSON-backed table of UnitInfo rows with a lookup that returns the first unit in the given
 * slot, or null.
 */
using System.ComponentModel;

using Saga.Database;
using Saga.Common;

[TypeConverter(typeof(JSONTableConverter<UnitInfoList, UnitInfo>))]
public class UnitInfoList : DbTable<UnitInfo>
{
    public UnitInfo findUnitWithSlot(Slots slot)
    {
        foreach (UnitInfo info in this)
        {
            if (info.Slot == slot) return info;
        }

        return null;
    }
}

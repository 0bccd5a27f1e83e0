/*
 * A DbTable of UnitRef entries, converted through JSONTableConverter.
 */
using System.ComponentModel;
using Saga.Database;

[TypeConverter(typeof(JSONTableConverter<UnitRefList, UnitRef>))]
public class UnitRefList : DbTable<UnitRef>
{
}

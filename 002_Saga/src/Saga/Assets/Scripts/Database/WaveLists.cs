/*
 * A JSON-backed table of WaveInfo rows with no extra lookups.
 */
using SimpleJSON;
using System.ComponentModel;
using Saga.Database;
using Saga.Database.Entities;
using Saga.Security;


[TypeConverter(typeof(JSONTableConverter<WaveInfoList, WaveInfo>))]
public class WaveInfoList : DbTable<WaveInfo>
{
}

/*
 * Describes one refill offer (title, stamina, gem cost, time cost) and a table of such offers,
 * both built from JSON through their TypeConverters.
 */
using Saga.Database;
using Saga.Database.Entities;
using Saga.Security;
using SimpleJSON;
using System.ComponentModel;
using UnityEngine;

[TypeConverter(typeof(JSONClassConverter<RefillOption>))]
public class RefillOption : DbEntity
{
	[Db("name")]
	public SafeString Title { get; set; }
	
	[Db("stamina")]
	public SafeInt Stamina { get; set; }
	
	[Db("gems")]
	public SafeInt CostGems { get; set; }
	
	[Db("time")]
	public SafeInt CostTime { get; set; }
}

[TypeConverter(typeof(JSONTableConverter<RefillOptionList, RefillOption>))]
public class RefillOptionList : DbTable<RefillOption>
{
}

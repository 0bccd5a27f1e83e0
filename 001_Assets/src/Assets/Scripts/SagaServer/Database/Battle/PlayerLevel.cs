/*
 * Holds per-level rows (level, experience range, stamina cap, seconds per stamina) read from JSON
 * keys named in the Db attributes, plus a table that finds a row by level.
 */
using Saga.Database;
using Saga.Security;
using SimpleJSON;
using System.ComponentModel;
using UnityEngine;

[TypeConverter(typeof(JSONTableConverter<PlayerLevelData, PlayerLevel>))]
public class PlayerLevelData : DbTable<PlayerLevel>
{
	/// <summary>
	/// Returns the first row whose lvl equals level, through DbTable's Find predicate.
	/// </summary>
	public PlayerLevel GetItemByLevel(int level){
		return Find( (PlayerLevel obj) => { return obj.lvl == level; } );
	}
}

[TypeConverter(typeof(JSONClassConverter<PlayerLevel>))]
public class PlayerLevel : DbBase
{
	[Db("lvl")]
	public SafeInt	lvl { get; set; }

	[Db("exp_min")]
	public SafeInt	exp_min { get; set; }
	
	[Db("exp_max")]
	public SafeInt	exp_max { get; set; }
	
	[Db("stamina_max")]
	public SafeInt	stamina_max { get; set; }
	
	[Db("sec_per_stamina")]
	public SafeInt	sec_per_stamina { get; set; }

	public float LevelProgress(float currentExp){
		Debug.LogFormat("exp_min[{0}] exp_max[{1}] currentExp[{2}] Mathf.InverseLerp[{3}]",exp_min,exp_max, currentExp, Mathf.InverseLerp(exp_min,exp_max, currentExp));
		// InverseLerp clamps to 0..1: with exp_min 100 and exp_max 200, 150 gives 0.5, 250 gives 1
		// and 50 gives 0.
		return Mathf.InverseLerp(exp_min,exp_max, currentExp);
	}
}

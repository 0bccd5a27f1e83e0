/*
 * Table types for training costs. LevelCostList is a DbTable of LevelCost rows, and each row holds
 * one unit level and its cost for each of eight tiers, mapped to the JSON keys "unitlevel" and
 * "tier1" to "tier8". SceneTraining.getCostByTier picks the column that matches a unit's tier.
 */
using System.ComponentModel;
using Saga.Database;

[TypeConverter(typeof(JSONTableConverter<LevelCostList, LevelCost>))]
public class LevelCostList : DbTable<LevelCost>
{
	public LevelCostList()
	{
	}
}

[TypeConverter(typeof(JSONClassConverter<LevelCost>))]
public class LevelCost : DbBase
{
	public LevelCost()
	{
	}

	[Db("unitlevel")]
	public int level
	{
		get;
		set;
	}

	[Db("tier1")]
	public float tier1Cost
	{
		get;
		set;
	}

	[Db("tier2")]
	public float tier2Cost
	{
		get;
		set;
	}

	[Db("tier3")]
	public float tier3Cost
	{
		get;
		set;
	}

	[Db("tier4")]
	public float tier4Cost
	{
		get;
		set;
	}

	[Db("tier5")]
	public float tier5Cost
	{
		get;
		set;
	}

	[Db("tier6")]
	public float tier6Cost
	{
		get;
		set;
	}

	[Db("tier7")]
	public float tier7Cost
	{
		get;
		set;
	}

	[Db("tier8")]
	public float tier8Cost
	{
		get;
		set;
	}
}

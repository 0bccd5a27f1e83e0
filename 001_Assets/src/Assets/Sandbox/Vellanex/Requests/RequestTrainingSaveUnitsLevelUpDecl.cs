/*
 * Rows for saving training results: each TrainingOutData carries one unit's id, level and
 * experience under the JSON keys "id", "lvl" and "exp", and TrainingOutDataList collects them.
 * SceneTraining fills one row per player unit when the scene is left after an upgrade.
 */
using System.ComponentModel;
using Saga.Database;

[TypeConverter(typeof(JSONTableConverter<TrainingOutDataList, TrainingOutData>))]
public class TrainingOutDataList : DbTable<TrainingOutData>
{
	public TrainingOutDataList()
	{
	}
}

[TypeConverter(typeof(JSONClassConverter<TrainingOutData>))]
public class TrainingOutData : DbBase
{
	public TrainingOutData()
	{
		uid = string.Empty;
		lvl = 0;
		exp = 0;
	}

	public TrainingOutData(string uid, int lvl, int exp)
	{
		this.uid = uid;
		this.lvl = lvl;
		this.exp = exp;
	}

	[Db("id")]
	public string uid
	{
		get;
		set;
	}

	[Db("lvl")]
	public int lvl
	{
		get;
		set;
	}

	[Db("exp")]
	public int exp
	{
		get;
		set;
	}
}

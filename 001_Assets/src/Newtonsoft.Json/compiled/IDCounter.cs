/*
 * Serializable item-count record and its table type, mapped to the short database keys "id", "cnt"
 * and "vlt", with JSON converters attached through TypeConverter attributes.
 */
using UnityEngine;
using Saga.Database;
using Saga.Database.Entities;

[System.ComponentModel.TypeConverter(typeof(JSONTableConverter<ItemIDCountList, ItemIDCount>))]
public class ItemIDCountList : DbTable<ItemIDCount> {
	
}

[System.ComponentModel.TypeConverter(typeof(JSONClassConverter<ItemIDCount>))]
public class ItemIDCount : DbBase {
	
	public ItemIDCount() {
	}
	
	public ItemIDCount(string id, int count) {
		this.id = id;
		this.count = count;
	}
	
	/// <summary>
	/// The two-argument constructor leaves isVault at its default of false.
	/// </summary>
	public ItemIDCount(string id, int count, bool isVault) {
		this.id = id;
		this.count = count;
		this.isVault = isVault;
	}
	
	[Db("id")]
	public string id {
		get;
		set;
	}
	
	[Db("cnt")]
	public int count {
		get;
		set;
	}
	
	[Db("vlt")]
	public bool isVault {
		get;
		set;
	}
}

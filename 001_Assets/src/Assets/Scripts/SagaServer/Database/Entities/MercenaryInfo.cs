/*
 * Extends the unit record with a catch-phrase id and two price fields, each read from the JSON key
 * named in its Db attribute.
 */
using UnityEngine;
using System.ComponentModel;
using SimpleJSON;
using Saga.Database;
using Saga.Database.Entities;
using Saga.Security;

[TypeConverter(typeof(JSONClassConverter<MercenaryInfo>))]
public class MercenaryInfo : UnitInfo
{
	#region Properties
	
	[Db("cpId")]
	public string catchPhraseId { get; set; }

	[Db("price")]
	public int 	unitPrice { get; set; }

	[Db("price_max")]
	public int 	unitPriceMax { get; set; }
	
	#endregion
	
	#region Construction
	
	public MercenaryInfo()
	{
	}
	
	#endregion
}

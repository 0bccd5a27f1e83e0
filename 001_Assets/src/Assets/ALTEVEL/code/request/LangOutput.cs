/*
 * Holds an English StringIDList, a last-updated date string and a repeatRequest flag under their
 * Db keys.
 */
using System.ComponentModel;
using Saga.Database;
using Saga.Database.Entities;

[TypeConverter(typeof(JSONClassConverter<LangOutput>))]
public class LangOutput : DbBase
{
	[Db("lang_en")]
	public StringIDList lang_en { get; set; }

	[Db("lastDateUpdated")]
	public string lastDateUpdated { get; set; }

	[Db("repeatRequest")]
	public bool repeatRequest { get; set; }
}

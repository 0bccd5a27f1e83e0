/*
 * Carries page numbers and a date string; the array constructor wraps each page number in an Int
 * and keeps their order.
 */
using System.ComponentModel;
using Saga.Database;

[TypeConverter(typeof(JSONClassConverter<LangInput>))]
public class LangInput : DbBase
{
	public LangInput()
	{
		pages = new IntList();
	}

	public LangInput(int[] pages, string lastDate) : this()
	{
		foreach (int page in pages)
			this.pages.Add(new Int(page));
		this.lastDate = lastDate;
	}

	[Db("pages")]
	public IntList pages { get; set; }

	[Db("date")]
	public string lastDate { get; set; }
}

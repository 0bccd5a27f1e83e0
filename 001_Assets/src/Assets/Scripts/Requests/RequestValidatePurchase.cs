/*
 * Describes the purchase-validation answer: a "valid" flag for the receipt and a "gems" count.
 */
using Saga.Database;

public class RequestValidatePurchase : SagaRequest
{
	[System.ComponentModel.TypeConverter(typeof(JSONClassConverter<Data>))]
	public class Data : DbBase
	{
		[Db("valid")]
		public bool Valid { get; set; }

		[Db("gems")]
		public int Gems { get; set; }
	}
}

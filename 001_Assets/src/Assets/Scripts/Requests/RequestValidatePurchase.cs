using Saga.Database;

public class RequestValidatePurchase : SagaRequest
{
	[System.ComponentModel.TypeConverter(typeof(JSONClassConverter<Data>))]
	public class Data : DbBase
	{
	}
}

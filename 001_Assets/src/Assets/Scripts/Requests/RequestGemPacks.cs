using Saga.Database;

public class RequestGemPacks : SagaRequest
{
	[System.ComponentModel.TypeConverter(typeof(JSONClassConverter<Data>))]
	public class Data : DbBase
	{
	}
}

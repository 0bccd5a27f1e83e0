using Saga.Database;
using Saga.Database.Entities;

public class RequestGemPacks : SagaRequest
{
	[System.ComponentModel.TypeConverter(typeof(JSONClassConverter<Data>))]
	public class Data : DbBase
	{
	}
}

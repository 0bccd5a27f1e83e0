using Saga.Database;
using Saga.Database.Entities;

public class RequestBreakInventoryItemConfirm : SagaRequest
{
	[System.ComponentModel.TypeConverter(typeof(JSONClassConverter<BreakInventoryItemConfirmResult>))]
	public class BreakInventoryItemConfirmResult : DbBase
	{
	}
}

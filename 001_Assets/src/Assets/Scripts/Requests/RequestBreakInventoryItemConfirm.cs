/*
 * A request type holding an empty result class that converts through JSONClassConverter.
 */
using Saga.Database;

public class RequestBreakInventoryItemConfirm : SagaRequest
{
	[System.ComponentModel.TypeConverter(typeof(JSONClassConverter<BreakInventoryItemConfirmResult>))]
	public class BreakInventoryItemConfirmResult : DbBase
	{
	}
}

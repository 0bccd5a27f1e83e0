using System.ComponentModel;
using Saga.Database;

[TypeConverter(typeof(JSONClassConverter<LotteryItemsResponse>))]
public class LotteryItemsResponse : DbBase
{
}

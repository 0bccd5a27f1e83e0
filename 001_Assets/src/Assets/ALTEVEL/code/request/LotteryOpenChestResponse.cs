using System.ComponentModel;
using Saga.Database;

[TypeConverter(typeof(JSONClassConverter<LotteryOpenChestResponse>))]
public class LotteryOpenChestResponse : DbBase
{
}

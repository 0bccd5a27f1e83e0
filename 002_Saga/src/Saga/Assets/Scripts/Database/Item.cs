using System.ComponentModel;
using Saga.Common;

namespace Saga.Database.Entities
{
    /// <summary>
    /// An entry of the items table
    /// </summary>
    [TypeConverter(typeof(JSONClassConverter<Item>))]
    public class Item : DbEntity
    {
        [Db("tid")]
        public string TitleId { get; set; }

        [Db("type")]
        public RewardItemType Type { get; set; }

        [Db("currency")]
        public CurrencyItemInfo Currency { get; set; }

        [Db("misc")]
        public MiscItemInfo Misc { get; set; }

        /// <summary>
        /// An amount of a currency that an item gives
        /// </summary>
        [TypeConverter(typeof(JSONClassConverter<CurrencyItemInfo>))]
        public class CurrencyItemInfo : DbBase
        {
            [Db("cnt")]
            public int count { get; set; }

            [Db("ctype")]
            public CurrencyType currencyType { get; set; }
        }

        /// <summary>
        /// What a misc item (e.g. a lottery key) is
        /// </summary>
        [TypeConverter(typeof(JSONClassConverter<MiscItemInfo>))]
        public class MiscItemInfo : DbBase
        {
            [Db("attr")]
            public int miscItemAttribute { get; set; }
        }
    }

    [TypeConverter(typeof(JSONTableConverter<ItemList, Item>))]
    public class ItemList : DbTable<Item>
    {
    }

    [TypeConverter(typeof(JSONTableConverter<NpcList, MonsterInfo>))]
    public class NpcList : DbTable<MonsterInfo>
    {
    }
}

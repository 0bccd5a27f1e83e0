using System.ComponentModel;
using Saga.Common;

namespace Saga.Database.Entities
{
    /// <summary>
    /// An entry of the items table (the client reads its id; its currency and misc parts are the bag item's, InventoryItemInfo)
    /// </summary>
    [TypeConverter(typeof(JSONClassConverter<Item>))]
    public class Item : DbEntity
    {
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

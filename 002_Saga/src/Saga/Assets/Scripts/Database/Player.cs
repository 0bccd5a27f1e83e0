using System.ComponentModel;

namespace Saga.Database.Entities
{
    /// <summary>
    /// A document of the players collection
    /// </summary>
    [TypeConverter(typeof(JSONClassConverter<Player>))]
    public class Player : DbEntity
    {
        [Db("name")]
        public string Name { get; set; }

        [Db("lvl")]
        public int Level { get; set; }

        [Db("gems")]
        public int Gems { get; set; }

        [Db("invId")]
        public string InventoryDocId { get; set; }
    }

    /// <summary>
    /// A document of the pitems collection: the items a player holds
    /// </summary>
    [TypeConverter(typeof(JSONClassConverter<PlayerBagInfo>))]
    public class PlayerBagInfo : DbBase
    {
        public PlayerBagInfo()
        {
            items = new ItemRefList();
        }

        [Db("items")]
        public ItemRefList items { get; set; }
    }
}

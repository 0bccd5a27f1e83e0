/*
 * An item reference with a count and a level, stored under the keys iid, cnt and lvl. ItemRefList
 * collects these, and AddItem merges a count into the entry that has the same id.
 */
using System.ComponentModel;
using Saga.Security;

namespace Saga.Database.Entities
{
    /// <summary>
    /// A reference to an item of the items table, with a count (inventory, rewards, items used in battle)
    /// </summary>
    [TypeConverter(typeof(JSONClassConverter<ItemRef>))]
    public class ItemRef : DbEntity
    {
        public ItemRef()
            : base()
        {
        }

        public ItemRef(string id, int count)
            : base()
        {
            itemID = id;
            itemCount = count;
        }

        [Db("iid")]
        public SafeString itemID { get; set; }

        [Db("cnt")]
        public int itemCount { get; set; }

        [Db("lvl")]
        public int Level { get; set; }
    }

    [TypeConverter(typeof(JSONTableConverter<ItemRefList, ItemRef>))]
    public class ItemRefList : DbTable<ItemRef>
    {
        public void AddItem(string id, int count)
        {
            // Ids compare as strings through a cast of SafeString. Adding 2 of an id held with 3
            // leaves one entry of 5, and an id not yet held gets a new entry. A negative count
            // lowers the total, and the entry stays even at 0 or less.
            var found = Find(r => (string)r.itemID == id);
            if (found == null)
                Add(new ItemRef(id, count));
            else
                found.itemCount += count;
        }
    }
}

/*
 * A JSON-backed table of inventory items with helpers that convert it to item references, merge
 * entries with the same name, and find an item by name.
 */
using SimpleJSON;
using System.ComponentModel;
using System.Collections.Generic;

using Saga.Database;
using Saga.Database.Entities;
using Saga.Security;
using Saga.Common;


[TypeConverter(typeof(JSONTableConverter<InventoryItemInfoList, InventoryItemInfo>))]
    public class InventoryItemInfoList : DbTable<InventoryItemInfo>
    {
        public ItemRefList ToItemRefList()
        {
            ItemRefList res = new ItemRefList();
            foreach (InventoryItemInfo info in this)
            {
                // Keeps the list order, one reference per entry, duplicates included.
                res.Add(info.ToItemRef());
            }
            return res;
        }

        /// <summary>
        /// Merges entries that share a name into the first one found: [potion 2, sword 1, potion 3]
        /// becomes [potion 5, sword 1]. The kept entry's itemCount is increased on the original
        /// object, not on a copy.
        /// </summary>
        public void ReStack()
        {
            // The entries are copied out before Clear so that findByName searches only the rebuilt
            // list.
            InventoryItemInfoList tmpList = new InventoryItemInfoList();
            tmpList.AddRange(this);
            this.Clear();
            
            foreach(InventoryItemInfo info in tmpList)
            {
                InventoryItemInfo found = findByName(info.name);
                if (found != null)
                {
                    found.itemCount += info.itemCount;
                }
                else {
                    Add(info);
                }
            }      
        }


        public InventoryItemInfo findByName(string aname) {
            foreach (InventoryItemInfo info in this)
        {
            if (info.name == aname) return info;
        }

        return null;
        }

    }

/*
 * Extends ItemRef with display text, costs, type, rarity and optional type-specific details for
 * equipment, skills, currency or miscellaneous items, plus a nested item list. The constructor
 * creates the nested list empty and leaves every detail reference null, so readers must check for
 * null before using them. Copy builds a field-by-field duplicate of the item.
 */
using SimpleJSON;
using System.ComponentModel;
using Saga.Database;
using Saga.Database.Entities;
using Saga.Security;
using Saga.Common;

    [TypeConverter(typeof(JSONClassConverter<InventoryItemInfo>))]
    public class InventoryItemInfo : ItemRef
    {
        public InventoryItemInfo() :base()
        {
            itemID = default(SafeString);
            items = new InventoryItemInfoList();
            currency = null;
            equippmentInfo = null;
            skillInfo = null;
            misc = null;
        }

        [Db("icon")]
        public string icon { get; set; }

        [Db("name")]
        public string name { get; set; }

        [Db("description")]
        public string description { get; set; }

        [Db("ccount")]
        public int ccount { get; set; }

        [Db("gems")]
        public int costGems { get; set; }

        [Db("coins")]
        public int costCoins { get; set; }

        [Db("cost")]
        public int costCraft { get; set; }
        
        [Db("type")]
        public RewardItemType itemType { get; set; }

        [Db("rarity")]
        public Rarity rarity { get; set; }

        [Db("quality")]
        public Quality quality { get; set; }

        [Db("equippmentInfo")]
        public EquippmentInfo equippmentInfo { get; set; }

        [Db("items")]
        public InventoryItemInfoList items { get; set; }

        [Db("skillInfo")]
        public SkillInfo skillInfo { get; set; }

        [Db("currency")]
        public Saga.Database.Entities.Item.CurrencyItemInfo currency { get; set; }

        [Db("misc")]
        public Saga.Database.Entities.Item.MiscItemInfo misc { get; set; }

        [Db("learned")]
        public bool isLearned { get; set; }


        /// <summary>
        /// Returns this same object typed as its base class; no new ItemRef is built, so changes
        /// made through the result affect this item.
        /// </summary>
        public ItemRef ToItemRef() { return (ItemRef)this; }



        /// <summary>
        /// This is a shallow copy: value fields are duplicated, but reference members are assigned
        /// as they are, so the copy and the source share one EquippmentInfo object, for example.
        /// </summary>
        public InventoryItemInfo Copy()
        {
            var resItem = new InventoryItemInfo();
            
            resItem.itemID = itemID;
            resItem.icon = icon;
            resItem.name = name;
            resItem.description = description;
            resItem.itemCount = itemCount;
            resItem.ccount = ccount;
            resItem.costGems = costGems;
            resItem.costCoins = costCoins;
            resItem.costCraft = costCraft;
            resItem.itemType = itemType;
            resItem.rarity = rarity;
            resItem.quality = quality;
            resItem.isLearned = isLearned;
            resItem.equippmentInfo = equippmentInfo;
            resItem.items = items;
            resItem.skillInfo = skillInfo;
            resItem.currency = currency;
            resItem.misc = misc;
            // Level and Id belong to the base class, and copying Id gives the duplicate the same
            // identity as the source.
            resItem.Level = Level;
            resItem.Id = Id;

            return resItem;
        }

    }

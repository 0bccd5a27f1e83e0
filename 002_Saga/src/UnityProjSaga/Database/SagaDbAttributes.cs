using System;
using System.Reflection;
using SimpleJSON;
using System.ComponentModel;

/**
 * SagaDB Database classes Attributes
 * */

namespace Saga.Database
{
    /// <summary>
    /// Database property: Database name and loca string reference
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class Db : Attribute
    {
        /// <summary>
        /// Database column name
        /// </summary>
        public string Name;
        /// <summary>
        /// Database column name is default in table or entity
        /// </summary>
        public bool Default;

        /// <summary>
        /// CONSTAND: a definition that parameter is in fact a localization string id and its plain text must be parsed/loca-identified.
        /// </summary>
        public const string STRINGID = "lang";
        /// <summary>
        /// If the database property value is a reference to a localization itemID we can parse the value as a localization text from the Saga lang parser class
        /// </summary>
        public bool IsStringID
        {
            get
            {
                return Reference == STRINGID;
            }
        }
        /// <summary>
        /// table reference an see DbTable.Table.
        /// </summary>
        public string Reference;

        /// <summary>
        /// Called in Attributes property
        /// </summary>
        public PropertyInfo propertyInfo = null;

        /// <summary>
        /// Database column name
        /// </summary>
        /// <param name="aName"></param>
        public Db(string aName)
        {
            Name = aName;
            Default = false;
            Reference = null;
        }

        /// <summary>
        /// Database property attribute class
        /// </summary>
        /// <param name="aName">Database column name</param>
        /// <param name="aDefault">Property name is default in table or entity</param>
        /// <param name="aIsStringID">Attribute value ia a localization language string reference</param>
        public Db(string aName, bool aDefault, bool aIsStringID)
        {
            Name = aName;
            Default = aDefault;
            if (aIsStringID)
                Reference = STRINGID;
            else
                Reference = null;
        }

        /// <summary>
        /// Database property attribute class
        /// </summary>
        /// <param name="aName">Database column name</param>
        /// <param name="aDefault">Property name is default in table or entity</param>
        /// <param name="tableRef">Attribute value contains database table tableref (see DbTable.Table)</param>
        public Db(string aName, string tableRef, bool aDefault = false)
        {
            Name = aName;
            Default = aDefault;
            Reference = tableRef;
        }

    }




    /// <summary>
    /// Database class (BaseClass for DbBase) Attribute
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class TableDb : Attribute
    {
        /// <summary>
        /// Database class (BaseClass for DbBase) Attribute
        /// </summary>
        /// <param name="aName">Database name</param>
        /// <param name="aDescription">Database description</param>
        public string Name;

        /// <summary>
        /// Header for database columns
        /// </summary>
        public string Description;

        /// <summary>
        /// See DbTabl.Type
        /// </summary>
        public Type Type;

        /// <summary>
        /// Constructor for the DB Attribute for use in DbBase derived classes
        /// </summary>
        /// <param name="aName">Unique database table identifier</param>
        /// <param name="aDescription">Table human readable source description</param>
        public TableDb(string aName, string aDescription)
        {
            Name = aName;
            Description = aDescription;
            Type = null;
        }

        /// <summary>
        /// Constructor for the DB Attribute for use in DbBase derived classes
        /// </summary>
        /// <param name="aName">Unique database table identifier</param>
        /// <param name="aType">Table human readable source description</param>
        public TableDb(string aName, Type aType)
        {
            Name = aName;
            Description = aName;
            Type = aType;
        }
    }
}

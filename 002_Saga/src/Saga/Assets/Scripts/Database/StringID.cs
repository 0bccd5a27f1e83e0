using System.ComponentModel;

namespace Saga.Database.Entities
{
    /// <summary>
    /// A localized string of the lang collection
    /// </summary>
    [TypeConverter(typeof(JSONClassConverter<StringID>))]
    public class StringID : DbEntity
    {
        [Db("en")]
        public string Text { get; set; }
    }

    [TypeConverter(typeof(JSONTableConverter<StringIDList, StringID>))]
    public class StringIDList : DbTable<StringID>
    {
    }
}

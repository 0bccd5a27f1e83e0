/*
 * Defines the row that pairs a table name with an integer version, which starts at 0, and the
 * JSON-backed list of such rows.
 */
using SimpleJSON;
using System.ComponentModel;
using Saga.Database;
using Saga.Database.Entities;
using Saga.Security;

[TypeConverter(typeof(JSONTableConverter<ServerTableInfoList, ServerTableInfo>))]
public class ServerTableInfoList : DbTable<ServerTableInfo>
{

}

[TypeConverter(typeof(JSONClassConverter<ServerTableInfo>))]
public class ServerTableInfo : DbEntity
{
    public ServerTableInfo() { }

    [Db("table")]
    public string table { get; set; }

    [Db("version")]
    public int version { get; set; }
}

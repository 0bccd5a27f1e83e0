/*
 * Holds the server side of table versioning. It stores a list of table names and versions, server
 * version numbers and a server date, and every instance's Id is set to the serverInfoId constant.
 * The lookup and setter helpers work like ClientInfo's: scan in order, take the first match, and
 * append a version-0 entry when the OrAdd path misses. ClientInfo compares against this through
 * findTableInfo, which never adds entries.
 */
using SimpleJSON;
using System;
using System.ComponentModel;


using Saga.Security;
using Saga.Database;
using Saga.Database.Entities;

[TypeConverter(typeof(JSONClassConverter<ServerInfo>))]
public class ServerInfo : DbEntity
{
    public const string serverInfoId = "serverInfoId";
    public ServerInfo()
        : base()
    {
        tables = new ServerTableInfoList();
        // Every instance starts with the same fixed Id.
        Id = serverInfoId;
    }

    [Db("tables")]
    public ServerTableInfoList tables { get; set; }

    [Db("sminv")]
    public int minorVersion { get; set; }

    [Db("smaxv")]
    public int majorVersion { get; set; }

    [Db("srev")]
    public int revision { get; set; }

    [Db("dateTime")]
    public DateTime serverDate { get; set; }

    public ServerTableInfo findTableInfo(string aname)
    {
        foreach (ServerTableInfo info in tables)
        {
            if (info.table == aname) return info;
        }

        return null;
    }

    /// <summary>
    /// A missing name gets a new entry with version 0 appended.
    /// </summary>
    public ServerTableInfo findTableInfoOrAdd(string aname)
    {
        ServerTableInfo res;

        foreach (ServerTableInfo info in tables)
        {
            if (info.table == aname) return info;
        }

        res = new ServerTableInfo();
        res.table = aname;
        tables.Add(res);

        return res;
    }

    public void setTableVersion(string table, int version)
    {
        ServerTableInfo ti = findTableInfoOrAdd(table);

        ti.version = version;
    }

    public void incrementTableVersion(string table, int relVersion)
    {
        ServerTableInfo ti = findTableInfoOrAdd(table);

        ti.version += relVersion;
    }

    /// <summary>
    /// Reading also adds a version-0 entry if the table is missing.
    /// </summary>
    public int getTableVersion(string table)
    {
        ServerTableInfo ti = findTableInfoOrAdd(table);

        return ti.version;
    }

}

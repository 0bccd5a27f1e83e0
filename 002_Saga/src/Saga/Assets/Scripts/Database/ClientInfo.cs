/*
 * Tracks the client's own version number for each named data table and compares it with a
 * ServerInfo that is set from outside. Lookups scan tables in order and return the first match.
 * The OrAdd variant appends a new entry at version 0 when the name is missing, and the setters and
 * getTableVersion go through it. getTableVersionDiff and isUpToDate never add entries.
 * updateTableToServer copies one table's server version into the client entry.
 */
using SimpleJSON;
using System;
using System.ComponentModel;
using Saga.Database;
using Saga.Database.Entities;
using Saga.Security;

[TypeConverter(typeof(JSONClassConverter<ClientInfo>))]
public class ClientInfo : DbBase {
    /// <summary>
    /// Has no Db key and is null until setServerInfo is called; getTableVersionDiff reports that
    /// case as -103.
    /// </summary>
    protected ServerInfo ServerInfo;

    public ClientInfo()
    {
        tables = new ServerTableInfoList();
        // Starts earlier than any real date until a parsed value replaces it.
        LastLangDateTime = DateTime.MinValue;
    }

    public int majorVersion { get; set; }
    public int minorVersion { get; set; }
    public int revision { get; set;  }

    [Db("lastLangDate")]
    public DateTime LastLangDateTime { get; set; }


    [Db("tables")]
    public ServerTableInfoList tables { get; set; }

    public void setServerInfo(ServerInfo aServerInfo) {
        this.ServerInfo = aServerInfo;
    }

    public ServerInfo getServerInfo() { return this.ServerInfo; }

    public ServerTableInfo findTableInfo(string aname)
    {
        foreach (ServerTableInfo info in tables)
        {
            if (info.table == aname) return info;
        }

        return null;
    }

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
    /// Adds a version-0 entry when the table is missing, so even reading changes tables; the int
    /// version is returned widened to float.
    /// </summary>
    public float getTableVersion(string table)
    {
        ServerTableInfo ti = findTableInfoOrAdd(table);

        return ti.version;
    }


    /// <summary>
    /// A positive result is how far the server is ahead: client 3 and server 5 give 2. Equal
    /// versions give 0. Negative codes: -101 means the client is ahead, -102 the server lacks the
    /// table, -103 no ServerInfo is set, -104 the client lacks the table.
    /// </summary>
    public int getTableVersionDiff(string table)
    {
        ServerTableInfo ti = findTableInfo(table);

        if (ti != null)
            if (ServerInfo != null)
            {
                int cv = ti.version;

                ServerTableInfo sti = ServerInfo.findTableInfo(table);

                if(sti!=null)
                {
                    int sv = sti.version;
                    if (sv > cv) return sv - cv;
                    else if (sv == cv) return 0;
                    else return -101;
                }
                else return -102;
            }
            else return -103;
        else return -104;
    }

    public bool isUpToDate(string table)
    {
        // Every negative code counts as not up to date, the same as a newer server version.
        return getTableVersionDiff(table) == 0;
    }

    public bool updateTableToServer(string table)
    {
        // Requires setServerInfo first, since ServerInfo is dereferenced here. When the server
        // lacks the table, it returns false without adding a client entry.
        ServerTableInfo ti = ServerInfo.findTableInfo(table);
        if (ti != null)
        {
            ServerTableInfo ci_ti = findTableInfoOrAdd(table);
            ci_ti.version = ti.version;
            return true;
        }
        else return false;
    }
}

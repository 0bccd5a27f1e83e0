/*
 * A JSON-backed table holding plain DbEntity rows.
 */
using System.ComponentModel;

using Saga.Database;

[TypeConverter(typeof(JSONTableConverter<EntityList, DbEntity>))]
public class EntityList : DbTable<DbEntity>
{
}

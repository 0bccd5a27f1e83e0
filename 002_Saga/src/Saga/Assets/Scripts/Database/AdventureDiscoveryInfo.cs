/*
 * Wraps one DungeonFloor under the key floor. The constructor gives a new instance an empty floor,
 * so floor is not null until something sets it.
 */
using System.ComponentModel;

namespace Saga.Database.Entities
{
    /// <summary>
    /// The explored floor of an adventure
    /// </summary>
    [TypeConverter(typeof(JSONClassConverter<AdventureDiscoveryInfo>))]
    public class AdventureDiscoveryInfo : DbBase
    {
        public AdventureDiscoveryInfo()
        {
            floor = new DungeonFloor();
        }

        [Db("floor")]
        public DungeonFloor floor { get; set; }
    }
}

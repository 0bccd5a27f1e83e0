/*
 * Maps an asset bundle document's name, download URL and version from the keys name, url and ver.
 * AssetBundleInfoList is a table of these, read and written through the JSON table converter.
 */
using System.ComponentModel;

namespace Saga.Database.Entities
{
    /// <summary>
    /// A document of the assets collection (a downloadable asset bundle)
    /// </summary>
    [TypeConverter(typeof(JSONClassConverter<AssetBundleInfo>))]
    public class AssetBundleInfo : DbEntity
    {
        [Db("name")]
        public string name { get; set; }

        [Db("url")]
        public string assetBundleURL { get; set; }

        [Db("ver")]
        public int assetBundleVersion { get; set; }
    }

    [TypeConverter(typeof(JSONTableConverter<AssetBundleInfoList, AssetBundleInfo>))]
    public class AssetBundleInfoList : DbTable<AssetBundleInfo>
    {
    }
}

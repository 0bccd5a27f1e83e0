using System.ComponentModel;

namespace Saga.Database.Entities
{
    /// <summary>
    /// A document of the assets collection (a downloadable asset bundle)
    /// </summary>
    [TypeConverter(typeof(JSONClassConverter<AssetBundleInfo>))]
    public class AssetBundleInfo : DbEntity
    {
    }

    [TypeConverter(typeof(JSONTableConverter<AssetBundleInfoList, AssetBundleInfo>))]
    public class AssetBundleInfoList : DbTable<AssetBundleInfo>
    {
    }
}

using Saga.Database.Entities;

/// <summary>The downloadable asset bundles that the server lists (RequestUpdates), found by name.</summary>
public class ResourceManager
{
	static ResourceManager instance;
	public static ResourceManager Instance { get { return instance ?? (instance = new ResourceManager()); } }

	public AssetBundleInfoList assets = new AssetBundleInfoList();

	public AssetBundleInfo findAssetInfoByName(string name)
	{
		return assets.Find(a => a.name == name);
	}
}

// Stand-in for the App42 PaaS SDK: the collection a storage answer came from.
namespace com.shephertz.app42.paas.sdk.csharp.storage
{
	public partial class Storage
	{
		public string GetCollectionName() { return collectionName; }
	}
}

// Stand-in for the App42 PaaS SDK: the answer of a storage call, a list of JSON documents.
using System.Collections.Generic;

namespace com.shephertz.app42.paas.sdk.csharp.storage
{
	public partial class Storage : App42Response
	{
		public string collectionName;
		public IList<JSONDocument> jsonDocList = new List<JSONDocument>();

		public IList<JSONDocument> GetJsonDocList() { return jsonDocList; }

		public class JSONDocument
		{
			public string jsonDoc;
			public string docId;
			public string createdAt;
			public string updatedAt;

			public string GetJsonDoc() { return jsonDoc; }
			public string GetDocId() { return docId; }
			public string GetCreatedAt() { return createdAt; }
			public string GetUpdatedAt() { return updatedAt; }
		}
	}
}

// Stand-in for the App42 PaaS SDK storage service: every call works on the in-process
// document store (App42.DocumentStore) and answers on a later frame (App42.Network).
using System.Collections.Generic;
using SimpleJSON;
using App42;

namespace com.shephertz.app42.paas.sdk.csharp.storage
{
	public class StorageService
	{
		public void FindAllDocuments(string dbName, string collectionName, int max, int offset, App42CallBack callBack)
		{
			Network.Send(() => Answer(collectionName, DocumentStore.All(dbName, collectionName, max, offset), false), callBack);
		}

		public void FindAllDocumentsCount(string dbName, string collectionName, App42CallBack callBack)
		{
			Network.Send(() => new Storage { collectionName = collectionName, totalRecords = DocumentStore.Count(dbName, collectionName) }, callBack);
		}

		public void FindDocumentByKeyValue(string dbName, string collectionName, string key, string value, App42CallBack callBack)
		{
			Network.Send(() => Answer(collectionName, DocumentStore.ByKeyValue(dbName, collectionName, key, value), true), callBack);
		}

		public void FindDocumentById(string dbName, string collectionName, string docId, App42CallBack callBack)
		{
			Network.Send(() => Answer(collectionName, DocumentStore.ById(dbName, collectionName, docId), true), callBack);
		}

		public void UpdateDocumentByDocId(string dbName, string collectionName, string docId, string json, App42CallBack callBack)
		{
			Network.Send(() => Answer(collectionName, DocumentStore.Update(dbName, collectionName, docId, json), true), callBack);
		}

		public void InsertJSONDocument(string dbName, string collectionName, JSONClass json, App42CallBack callBack)
		{
			string text = json.ToString();
			Network.Send(() => Answer(collectionName, DocumentStore.Insert(dbName, collectionName, text), true), callBack);
		}

		public void DeleteDocumentsByKeyValue(string dbName, string collectionName, string key, string value, App42CallBack callBack)
		{
			Network.Send(() => new App42Response { totalRecords = DocumentStore.Delete(dbName, collectionName, key, value) }, callBack);
		}

		public void FindAllCollections(string dbName, App42CallBack callBack)
		{
			Network.Send(() =>
			{
				var docs = new List<Storage.JSONDocument>();
				foreach (string name in DocumentStore.Collections(dbName))
					docs.Add(new Storage.JSONDocument { docId = name, jsonDoc = new JSONClass { { "name", name } }.ToString() });
				return Answer(null, docs, false);
			}, callBack);
		}

		static Storage Answer(string collectionName, List<Storage.JSONDocument> docs, bool needOne)
		{
			if (needOne && docs.Count == 0)
				throw new App42Exception("No document found in collection '" + collectionName + "'", 404, 2608);
			return new Storage { collectionName = collectionName, jsonDocList = docs, totalRecords = docs.Count };
		}
	}
}

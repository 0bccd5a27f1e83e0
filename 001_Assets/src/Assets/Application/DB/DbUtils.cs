/*
 * Edits player data held in App42 storage and provides two App42 callbacks that turn responses
 * into JSON. Each edit class sends its first request from its constructor. It then moves through a
 * chain of callbacks, one asynchronous request per step, and keeps what it has read in fields so
 * later steps can write it back. Each step gets its result through App42CallbackToDelegate, so
 * success and failure arrive at the same method and are told apart by whether the result casts to
 * Storage. PopEntityCallback fetches one document, while PopPagedCallback reads a collection's
 * count and then pages through it.
 */
using UnityEngine;
using com.shephertz.app42.paas.sdk.csharp;
using Saga.Database;
using Saga.Database.Entities;
using com.shephertz.app42.paas.sdk.csharp.storage;
using SimpleJSON;
using Saga;

public class DbUtils
{
    /// <summary>
    /// Turns the display text into a string id and passes it on as an item title id; when no id is
    /// found, null is passed on.
    /// </summary>
    public static void giveItemWithNameTo(string pid, string itemName, int count)
    {
        string itemId = findStringIdByText(itemName);
        DbUtils.giveItemWithTitleIdTo(pid, itemId, count);
    }

    public static void giveItemWithIdTo(string pid, string itemId, int count)
    {
    }

    public static void giveItemWithTitleIdTo(string pid, string itemTitleId, int count)
    {
        DbUtils.ItemGiver.GiveByTitleId(pid, itemTitleId, count);
    }

    public static void giveGemsTo(string pid, int count)
    {
        DbUtils.GemsGiver.Give(pid, count);
    }

    /// <summary>
    /// Returns null both for null or empty text and when the language table has no id, so callers
    /// get either a non-empty id or null.
    /// </summary>
    public static string findStringIdByText(string text)
    {
        if (!string.IsNullOrEmpty(text))
        {
            string id = LanguageAsset.Instance.findId(text);
            if (!string.IsNullOrEmpty(id))
            {
                return id;
            }
        }
        return null;
    }

    /// <summary>
    /// Finds the document in game_db whose "id" field equals entityId and hands its JSON to the
    /// success event. Create it with both handlers, then call start() once.
    /// </summary>
    public class PopEntityCallback : App42CallBack
    {
        public string tableName = string.Empty;
        public string entityId = string.Empty;

        public PopEntityCallback(OnResultSuccess callbackOnSuccess, OnResultException callbackOnSException, string tableName, string entityId)
        {
            this.tableName = tableName;
            this.entityId = entityId;
            handlerOnSuccess = callbackOnSuccess;
            handlerOnException = callbackOnSException;
        }

        public void start()
        {
            Saga.Cloud.storageService.FindDocumentByKeyValue("game_db", tableName, "id", entityId, this);
        }

        public event OnResultSuccess handlerOnSuccess;

        public delegate void OnResultSuccess(JSONClass result);

        public event OnResultException handlerOnException;

        public delegate void OnResultException(System.Exception exception);

        public void OnException(System.Exception ex)
        {
            if (handlerOnException != null)
            {
                handlerOnException(ex);
            }
        }

        /// <summary>
        /// Only the first document of the result is parsed, and a response that is not Storage
        /// reaches neither event.
        /// </summary>
        public void OnSuccess(object response)
        {
            com.shephertz.app42.paas.sdk.csharp.storage.Storage storage = response as com.shephertz.app42.paas.sdk.csharp.storage.Storage;
            if (storage != null)
            {
                JSONClass json = JSON.Parse(storage.GetJsonDocList()[0].GetJsonDoc()) as JSONClass;
                if (handlerOnSuccess != null)
                {
                    handlerOnSuccess(json);
                }

            }
        }
    }

    /// <summary>
    /// Adapts App42's two-method callback to one delegate. A successful response and an exception
    /// both go to the same handler, so receivers test the argument's type to tell them apart.
    /// </summary>
    public class App42CallbackToDelegate : App42CallBack
    {
        public App42CallbackToDelegate(OnResult h)
        {
            this.handler = h;
        }

        public event OnResult handler;

        public delegate void OnResult(System.Object result);

        public void OnSuccess(object response)
        {
            if (handler != null)
            {
                handler(response);
            }
        }

        public void OnException(System.Exception ex)
        {
            if (handler != null)
            {
                handler(ex);
            }
        }
    }

    /// <summary>
    /// Switches the local profile to an existing player found by name. The request starts inside
    /// the constructor, so creating the object is enough to run it.
    /// </summary>
    public class ChangePlayer
    {
        private string pname;
        private com.shephertz.app42.paas.sdk.csharp.storage.Storage storage;

        private Saga.Database.Entities.Player player;

        public ChangePlayer(string playerName)
        {
            this.pname = playerName;
            this.request();
        }

        public static ChangePlayer ChangeWithName(string playerName)
        {
            ChangePlayer changeRequest = new ChangePlayer(playerName);
            return changeRequest;
        }

        public void request()
        {
            // Names are stored Base64-encoded from their UTF-8 bytes, so the lookup value is
            // encoded the same way; for example "Bob" becomes "Qm9i".
            string encodedPlayerName = System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(this.pname));
            Saga.Cloud.storageService.FindDocumentByKeyValue("game_db", "players", "name", encodedPlayerName, new DbUtils.App42CallbackToDelegate(OnPlayerResult));
        }

        /// <summary>
        /// Receives either a message string or an exception forwarded by App42CallbackToDelegate
        /// and writes it to the game console; nothing is retried.
        /// </summary>
        private void OnError(System.Object result)
        {
            if (result is string)
            {
                GameConsole.WriteLine(result as string);
            }
            else if (result is System.Exception)
            {
                GameConsole.WriteLine((result as System.Exception).Message);
            }
            else
            {
                GameConsole.WriteLine("Unknown error!");
            }
        }

        private void OnPlayerResult(System.Object result)
        {
            storage = result as com.shephertz.app42.paas.sdk.csharp.storage.Storage;
            if (storage != null)
            {
                player = SagaRequest.deserializeResult<Saga.Database.Entities.Player>(storage);

                string docId = SagaRequest.getDocId(storage);
                if (!string.IsNullOrEmpty(docId))
                {
                    // Local player info is cleared first so nothing from the previous profile
                    // survives. After the new ids are set, the tutorial is marked finished, the
                    // info is saved and the Login scene is loaded so the game restarts with the
                    // new profile.
                    PlayerInfo.sharedInstance.Clear();
                    PlayerInfo.sharedInstance.playerId = docId;
                    PlayerInfo.sharedInstance.userId = player.Id;
                    PlayerInfo.sharedInstance.userName = this.pname;
                    TutorialManager.Instance.SkipToStep(TutorialStep.State_Finished);
                    PlayerInfo.sharedInstance.Save();
                    SceneManager.sharedManager.changeScene(SceneIDs.Login, null);
                }
                else
                {
                    OnError("Invalid player document id");
                }
            }
            else
            {
                OnError(result);
            }
        }
    }

    /// <summary>
    /// Adds gems to a player as a read-modify-write. It reads the player document by its document
    /// id, changes the Gems field and writes the whole document back; the two requests run in that
    /// order through OnPlayerResult and OnPlayerUpdated.
    /// </summary>
    public class GemsGiver
    {
        private string pid;
        private int count;
        private com.shephertz.app42.paas.sdk.csharp.storage.Storage storage;

        private Saga.Database.Entities.Player player;

        public GemsGiver(string pid, int count)
        {
            this.pid = pid;
            this.count = count;
            this.request();
        }

        public static GemsGiver Give(string pid, int count)
        {
            GemsGiver giver = new GemsGiver(pid, count);
            return giver;
        }

        public void request()
        {
            Saga.Cloud.storageService.FindDocumentById("game_db", "players", pid, new DbUtils.App42CallbackToDelegate(OnPlayerResult));
        }

        private void OnError(System.Object result)
        {
            if (result is string)
            {
                GameConsole.WriteLine(result as string);
            }
            else if (result is System.Exception)
            {
                GameConsole.WriteLine((result as System.Exception).Message);

            }
            else
            {
                GameConsole.WriteLine("Unknown error!");
            }
        }

        private void OnPlayerResult(System.Object result)
        {
            storage = result as com.shephertz.app42.paas.sdk.csharp.storage.Storage;
            if (storage != null)
            {
                player = SagaRequest.deserializeResult<Saga.Database.Entities.Player>(storage);
                // count is added as is, so a negative value lowers the total; for example 50 gems
                // plus a count of 10 stores 60.
                player.Gems += this.count;
                // The whole serialized player is written back under the same document id used for
                // the read.
                Saga.Cloud.storageService.UpdateDocumentByDocId("game_db", "players", this.pid, player.ToString(), new DbUtils.App42CallbackToDelegate(OnPlayerUpdated));
            }
            else
            {
                OnError(result);
            }
        }

        private void OnPlayerUpdated(System.Object result)
        {
            storage = result as com.shephertz.app42.paas.sdk.csharp.storage.Storage;
            if (storage != null)
            {
                GameConsole.WriteLine("Gems(s) added :)");
            }
            else
            {
                OnError(result);
            }
        }
    }

    /// <summary>
    /// Adds items to a player's bag in up to four chained requests. It reads the player, then the
    /// bag document in "pitems" named by the player's InventoryDocId, then, if needed, turns a
    /// title id into an item id through "items", and finally writes the bag back. player and
    /// playerBagInfo stay in fields because the later steps need them.
    /// </summary>
    public class ItemGiver
    {
        private string pid;
        private string itemId;
        private int count;
        private bool isTitle;

        private com.shephertz.app42.paas.sdk.csharp.storage.Storage storage;

        private Saga.Database.Entities.Player player;
        private PlayerBagInfo playerBagInfo;

        private Saga.Database.Entities.Item item;

        /// <summary>
        /// isTitle selects whether itemId is a title id, which is looked up by the "tid" field, or
        /// an item id that is used directly.
        /// </summary>
        public ItemGiver(string pid, string itemId, int count, bool isTitle)
        {
            this.isTitle = isTitle;
            this.pid = pid;
            this.itemId = itemId;
            this.count = count;
            this.request();
        }

        public static ItemGiver GiveByTitleId(string pid, string itemTitleId, int count)
        {
            ItemGiver giver = new ItemGiver(pid, itemTitleId, count, true);
            return giver;
        }

        public static ItemGiver GiveByItemId(string pid, string itemId, int count)
        {
            ItemGiver giver = new ItemGiver(pid, itemId, count, false);
            return giver;
        }

        public void request()
        {
            Saga.Cloud.storageService.FindDocumentById("game_db", "players", pid, new DbUtils.App42CallbackToDelegate(OnPlayerResult));
        }

        private void OnError(System.Object result)
        {
            if (result is string)
            {
                GameConsole.WriteLine(result as string);
            }
            else if (result is System.Exception)
            {
                GameConsole.WriteLine((result as System.Exception).Message);

            }
            else
            {
                GameConsole.WriteLine("Unknown error!");
            }
        }

        private void OnPlayerResult(System.Object result)
        {
            storage = result as com.shephertz.app42.paas.sdk.csharp.storage.Storage;
            if (storage != null)
            {
                player = SagaRequest.deserializeResult<Saga.Database.Entities.Player>(storage);
                Cloud.storageService.FindDocumentById("game_db", "pitems", player.InventoryDocId,
                    new DbUtils.App42CallbackToDelegate(OnBagResult));
            }
            else
            {
                OnError(result);
            }
        }

        private void OnBagResult(System.Object result)
        {
            storage = result as com.shephertz.app42.paas.sdk.csharp.storage.Storage;
            if (storage != null)
            {
                playerBagInfo = SagaRequest.deserializeResult<PlayerBagInfo>(storage);
                // With a plain item id the bag is updated right away; a title id needs one more
                // lookup before the item can be added.
                if (!this.isTitle)
                {
                    playerBagInfo.items.AddItem(this.itemId, this.count);
                    Cloud.storageService.UpdateDocumentByDocId("game_db", "pitems", player.InventoryDocId,
                        playerBagInfo.ToString(), new DbUtils.App42CallbackToDelegate(OnBagUpdated));
                }
                else
                {
                    Cloud.storageService.FindDocumentByKeyValue("game_db", "items", "tid", this.itemId,
                        new DbUtils.App42CallbackToDelegate(OnItemResult));
                }
            }
            else
            {
                OnError(result);
            }
        }

        private void OnItemResult(System.Object result)
        {
            storage = result as com.shephertz.app42.paas.sdk.csharp.storage.Storage;
            if (storage != null)
            {
                item = SagaRequest.deserializeResult<Saga.Database.Entities.Item>(storage);
                // The bag stores the item under the resolved item's Id, not under the title id
                // that was searched for.
                playerBagInfo.items.AddItem(item.Id.ToString(), this.count);
                Cloud.storageService.UpdateDocumentByDocId("game_db", "pitems", player.InventoryDocId,
                        playerBagInfo.ToString(), new DbUtils.App42CallbackToDelegate(OnBagUpdated));
            }
            else
            {
                OnError(result);
            }
        }

        private void OnBagUpdated(System.Object result)
        {
            storage = result as com.shephertz.app42.paas.sdk.csharp.storage.Storage;
            if (storage != null)
            {
                GameConsole.WriteLine("Item(s) added :)");
            }
            else
            {
                OnError(result);
            }
        }
    }

    /// <summary>
    /// Loads every document of a collection in pages and returns them as one JArray. start() first
    /// requests the document count, and the same object is passed as the callback for every
    /// request. OnSuccess tells the count reply from page replies by whether documentsCount is
    /// still zero. Progress goes through handlerOnState, and pageInfo keeps the state, so each
    /// instance serves a single load.
    /// </summary>
    public class PopPagedCallback : App42CallBack
    {
        /// <summary>
        /// Paging state: the collected documents, the next page index, the number of pages, the
        /// page size and the total document count.
        /// </summary>
        public class PageDataInfo
        {
            public JArray jarray;
            public int currentPage = 0;
            public int totalPages = 0;
            public int maxItems = 0;
            public int documentsCount = 0;
        }

        protected PageDataInfo pageInfo;
        public string tableName = string.Empty;
        public PopPagedCallback(OnResultSuccess callbackOnSuccess, OnResultException callbackOnSException, OnStateChanged callbackOnState, string tableName, int max)
        {
            this.tableName = tableName;
            this.handlerOnSuccess = callbackOnSuccess;
            this.handlerOnException = callbackOnSException;
            this.handlerOnState = callbackOnState;

            pageInfo = new PageDataInfo();
            pageInfo.jarray = new JArray();
            pageInfo.currentPage = 0;
            pageInfo.totalPages = 0;
            pageInfo.documentsCount = 0;
            pageInfo.maxItems = max;
        }

        public void start()
        {
            requestCount();
        }

        protected void requestCount()
        {
            // The cloud client is initialized here when it is not ready yet, so paging can start
            // before any other cloud call.
            if (!Saga.Cloud.IsInitialized())
            {
                Cloud.initialize("game_db", "YOUR_APP42_API_KEY", "YOUR_APP42_SECRET_KEY");
            }
            Saga.Cloud.storageService.FindAllDocumentsCount("game_db", this.tableName, this);
            if (handlerOnState != null)
            {
                handlerOnState("Requesting count...", 0f);
            }
        }

        public event OnResultSuccess handlerOnSuccess;

        public delegate void OnResultSuccess(JArray result);

        public event OnResultException handlerOnException;

        public delegate void OnResultException(System.Exception exception);

        public event OnStateChanged handlerOnState;

        public delegate void OnStateChanged(string message, float value);

        public void OnException(System.Exception ex)
        {
            if (handlerOnException != null)
            {
                handlerOnException(ex);
            }
        }

        public void OnSuccess(object response)
        {
            // documentsCount stays zero until the count reply arrives, so this branch handles only
            // the first response.
            if (pageInfo.documentsCount == 0)
            {
                App42Response appResponse = response as App42Response;
                if (appResponse != null)
                {
                    pageInfo.documentsCount = appResponse.GetTotalRecords();
                    if (pageInfo.documentsCount > 0)
                    {
                        // Rounds the page count up. With 25 documents and maxItems 10, 25 / 10
                        // gives 2 and 2 * 10 is 20, which is below 25, so totalPages becomes 3.
                        pageInfo.totalPages = pageInfo.documentsCount / pageInfo.maxItems;
                        int rest = pageInfo.totalPages * pageInfo.maxItems;
                        if (rest < pageInfo.documentsCount)
                        {
                            pageInfo.totalPages++;
                        }
                        pageInfo.currentPage = 0;
                    }
                    else
                    {
                        // An empty collection ends the load through the exception event rather
                        // than with an empty array.
                        OnException(new System.Exception("No documents in the collection found!"));
                        return;
                    }
                }
                else
                {
                    OnException(new System.Exception("Cant retreive items count!"));
                    return;
                }
            }
            else
            {
                // A page reply that is not Storage adds no documents but still counts as a page.
                com.shephertz.app42.paas.sdk.csharp.storage.Storage storage = response as com.shephertz.app42.paas.sdk.csharp.storage.Storage;
                if (storage != null)
                {
                    foreach (com.shephertz.app42.paas.sdk.csharp.storage.Storage.JSONDocument doc in storage.GetJsonDocList())
                    {
                        JSONClass itemNode = JSON.Parse(doc.GetJsonDoc()) as JSONClass;
                        pageInfo.jarray.Add(itemNode);
                    }
                }

                pageInfo.currentPage++;
                // After the last page the collected array is handed over. The "Complete" state is
                // reported only when a success handler is set.
                if (pageInfo.currentPage == pageInfo.totalPages)
                {
                    if (handlerOnSuccess != null)
                    {
                        if (handlerOnState != null)
                        {
                            handlerOnState("Complete", 1f);
                        }
                        handlerOnSuccess(pageInfo.jarray);
                    }
                    return;
                }
            }

            if (handlerOnState != null)
            {
                // Progress is the share of pages already received; for example page 1 of 3 reports
                // about 0.33.
                handlerOnState(string.Format("Requesting page {0} / {1}", pageInfo.currentPage, pageInfo.totalPages), (float)pageInfo.currentPage / (float)pageInfo.totalPages);
            }
            // Requests the next page at offset currentPage * maxItems, so with maxItems 10 the
            // third page starts at document 20.
            Saga.Cloud.storageService.FindAllDocuments("game_db", this.tableName, pageInfo.maxItems, pageInfo.currentPage * pageInfo.maxItems, this);
        }
    }
}

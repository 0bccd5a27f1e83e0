/*
 * Queries the "items" collection of "game_db" through Saga.Cloud.storageService, passing itself as
 * the callback, and deserializes the reply into Result as an ItemList.
 */
using com.shephertz.app42.paas.sdk.csharp;
using com.shephertz.app42.paas.sdk.csharp.storage;

using Saga.Database;
using Saga.Database.Entities;

public class RequestInventoryItems : SagaRequest
{
    public ItemList Result;

    public RequestInventoryItems() : base()
    {
    }

    /// <summary>
    /// Handlers are attached before start is called, and the Timeout option lets
    /// SagaRequestComponent count this request's running time when its timeout checks are on.
    /// </summary>
    public static RequestInventoryItems New(RequestFinishedDelegate finished, RequestStartedDelegate started = null)
    {
        RequestInventoryItems r = new RequestInventoryItems();

        if (started != null) r.OnRequestStarted += started;
        if (finished != null) r.OnRequestFinished += finished;

        r.options = SagaRequest.Options.Timeout;
        r.start();

        return r;
    }
    
    public override void send()
    {
        Saga.Cloud.storageService.FindAllDocuments("game_db", "items", 0, 0, this);
    }
    
    override public void receive()
    {
        base.receive();
        
        Result = deserializeResult<ItemList, Item>();
    }
}

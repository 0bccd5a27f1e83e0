/*
 * Asks the server to run "requestCollections" with an empty JSON payload, then deserializes the
 * reply into Data once it arrives.
 */
using Saga.Database;

public class RequestCollections : SagaRequest
{
    public Data data;

    public static RequestCollections New(RequestFinishedDelegate finished, RequestStartedDelegate started = null )
    {
        RequestCollections r = new RequestCollections();
        if (started != null)
            r.OnRequestStarted += started;
        if (finished != null)
            r.OnRequestFinished += finished;
        // Handlers are attached before start so that they can receive the started and finished
        // events.
        r.start();
        return r;
    }

    public override void send()
    {
        RunJavaCode("requestCollections", new SimpleJSON.JSONClass(), this);
    }

    public override void receive()
    {
        data = this.deserializeCodeResult<Data>();
    }

    [System.ComponentModel.TypeConverter(typeof(JSONClassConverter<Data>))]
    public class Data : DbBase
    {
        public Data() { }
    }
}

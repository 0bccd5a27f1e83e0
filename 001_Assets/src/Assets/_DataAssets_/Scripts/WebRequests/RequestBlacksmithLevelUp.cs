/*
 * Server request that raises a player's blacksmith level. New creates and starts it. send packs
 * the player id under "pid" and runs the server code "requestBlacksmithLevelUp". receive turns the
 * result into Data, whose BlacksmithLevel comes from the field "bsl".
 */
using SimpleJSON;
using Saga.Security;
using Saga.Database;
using System.ComponentModel;

/// <summary>
/// Request Blacksmith LvL Up
/// </summary>
public class RequestBlacksmithLevelUp : SagaRequest
{
    /// <summary>
    /// Player id sent as "pid". It is empty until New assigns it.
    /// </summary>
    protected SafeString playerId = string.Empty;
    #region constructor
    public RequestBlacksmithLevelUp()
    {

    }
    #endregion

    #region public properties

	public Data data
	{
		get;
		private set;
	}

    #endregion

    #region public override functions

    /// <summary>
    /// Builds the request with the player id, attaches the optional callbacks and starts it at
    /// once. The started instance is returned so the caller can read data later.
    /// </summary>
    public static RequestBlacksmithLevelUp New
        (       string pid
            ,   RequestFinishedDelegate finished
            ,   RequestStartedDelegate started = null
        )
    {
        RequestBlacksmithLevelUp request = new RequestBlacksmithLevelUp
            {
                playerId = pid
            };

        // Handlers are attached before start() is called, so they are in place when the request
        // runs.
        if (started != null)
            request.OnRequestStarted += started;
        if (finished != null)
            request.OnRequestFinished += finished;

        request.start();
        return request;
    }
    public override void send()
    {
        JSONClass JSONObj = new JSONClass();

		JSONObj.Add ("pid",				playerId.ToString());

        RunJavaCode("requestBlacksmithLevelUp", JSONObj, this);
    }

    public override void receive()
    {
        // data stays null until a result has been received.
        data = deserializeCodeResult<Data>();
    }

	/// <summary>
	/// Update Blacksmith result Data.
	/// </summary>
	[TypeConverter(typeof(JSONClassConverter<Data>))]
	public class Data : DbBase 
	{
		#region constructor
		public Data ()
		{
		}
		#endregion

		#region public properties

		/// <summary>
		/// Maps the server field "bsl" onto this property.
		/// </summary>
		[Db("bsl")]
		public int BlacksmithLevel
		{
			get;
			set;
		}

		#endregion
	}

    #endregion
}

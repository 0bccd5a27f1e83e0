/*
 * Fetches a player's training cost tables from the server. New stores the player id, attaches the
 * optional start and finish callbacks and starts the request. send wraps the id in a JSON object
 * under "pid" for the "requestTrainingItems" call, and receive parses the reply into Data, which
 * the finish callback can then read.
 */
using Saga;

using Saga.Common;
using Saga.Database;
using Saga.Security;
using SimpleJSON;
using System;
using System.ComponentModel;

public class RequestTrainingItems : SagaRequest
{
	protected SafeString playerId = string.Empty;

	public Data data
	{
		get;
		private set;
	}

	public static RequestTrainingItems New(string pid, RequestFinishedDelegate finished, RequestStartedDelegate started = null)
	{
		var request = new RequestTrainingItems();
		request.playerId = pid;

		if (started != null)
			request.OnRequestStarted += started;

		if (finished != null)
			request.OnRequestFinished += finished;

		request.start();

		return request;
	}

	public override void send()
	{
		JSONClass output = new JSONClass();
		output.Add("pid", playerId.ToString());

		RunJavaCode("requestTrainingItems", output, this);
	}

	public override void receive()
	{
		data = deserializeCodeResult<Data>();
	}

	[TypeConverter(typeof(JSONClassConverter<Data>))]
	public class Data : DbBase
	{
		/// <summary>
		/// The constructor starts with empty cost lists and a train level of 1, so a Data built
		/// without those values still has usable lists.
		/// </summary>
		public Data()
		{
			listCoins = new LevelCostList();
			listExp = new LevelCostList();
			maxTrainLevel = 1;
		}

		[Db("costCoins")]
		public LevelCostList listCoins
		{
			get;
			set;
		}

		[Db("costExp")]
		public LevelCostList listExp
		{
			get;
			set;
		}

		[Db("")]
		public Int32 maxTrainLevel
		{
			get;
			set;
		}
	}
}

/*
 * Asks the server script requestBattlePvA for a battle between two players and keeps the reply as
 * a RequestBattlePvAResult holding a BattleInfo. New fills both ids, attaches the handlers and
 * starts the request; send builds the payload and receive fills Result.
 */
using UnityEngine;
using Saga.Database;
using Saga.Database.Entities;
using Saga.Common;

	public class RequestBattlePvA : SagaRequest {
		
		protected string playerId0 = null;
		protected string playerId1 = null;

		public RequestBattlePvAResult Result = null;
		
		public RequestBattlePvA ()
		{}
		
		/// <summary>
		/// Both ids must be non-null, since send calls ToString on each; handlers are attached
		/// before start() so any event it raises reaches them.
		/// </summary>
		public static RequestBattlePvA New (string pid, string pid2, RequestFinishedDelegate finished, RequestStartedDelegate started=null) {
			RequestBattlePvA request = new RequestBattlePvA();
			
			request.playerId0 = pid;
			request.playerId1 = pid2;
			
			if (started != null) request.OnRequestStarted += started;
			if (finished != null) request.OnRequestFinished += finished;
			
			request.start();
			
			return request;
		}
		
		public override void send ()
		{
			SimpleJSON.JSONClass data = new SimpleJSON.JSONClass ();
			data.Add ("pid0", playerId0.ToString () );
			data.Add ("pid1", playerId1.ToString () );

			RunJavaCode ("requestBattlePvA", data, this);
		}
		
		public override void receive ()
		{
			Result = deserializeCodeResult<RequestBattlePvAResult>();
		}
		
		[System.ComponentModel.TypeConverter (typeof (JSONClassConverter<RequestBattlePvAResult>))]
		public class RequestBattlePvAResult : DbBase
		{
			public RequestBattlePvAResult()
			{
				battleInfo = new BattleInfo();
			}
			
			[Db("battleInfo")]
			public BattleInfo battleInfo{ get; set; }
		}
	}

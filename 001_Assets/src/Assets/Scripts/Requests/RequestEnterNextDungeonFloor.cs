/*
 * Notifies the server script notifyEnterNextDungeonFloor that a player moved to the next floor of
 * a quest, sending pid and qid. receive reads nothing back, so Result is never assigned and stays
 * null; the empty result class only names a type for its converter.
 */
using SimpleJSON;
using UnityEngine;
using Saga.Database;
using Saga.Common;

	public class RequestEnterNextDungeonFloor : SagaRequest {

		protected string playerId = null;
		protected string questId = null;
		
		public RequestEnterNextDungeonFloorResult Result = null;

		public RequestEnterNextDungeonFloor ()
		{}
		
		public static RequestEnterNextDungeonFloor New (string pid, string qid, RequestFinishedDelegate finished, RequestStartedDelegate started=null) {
			RequestEnterNextDungeonFloor request = new RequestEnterNextDungeonFloor();
			
			request.playerId = pid;
			request.questId = qid;
			
			if (started != null) request.OnRequestStarted += started;
			if (finished != null) request.OnRequestFinished += finished;
			
			request.start();
			
			return request;
		}
		
		public override void send ()
		{
			SimpleJSON.JSONClass data = new SimpleJSON.JSONClass ();
			data.Add ("pid", playerId.ToString () );
			data.Add ("qid", questId.ToString () );
			
			// The script name differs from the class name: it uses notify rather than request.
			RunJavaCode ("notifyEnterNextDungeonFloor", data, this);
		}
		
		public override void receive ()
		{}
		
		[System.ComponentModel.TypeConverter (typeof (JSONClassConverter<RequestEnterNextDungeonFloorResult>))]
		public class RequestEnterNextDungeonFloorResult : DbBase
		{

			public RequestEnterNextDungeonFloorResult()
			{
			}

		}
	}

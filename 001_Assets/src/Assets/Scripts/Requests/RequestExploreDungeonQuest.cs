/*
 * Asks the server script requestExploreDungeonQuest to explore a dungeon quest on a floor, sending
 * the same pid, qid, floorIndex and dqid fields as RequestExploreDungeonQuestConfirm. Its reply is
 * smaller: only the quest id and a stamina cost, kept in RequestExploreDungeonQuestResult.
 */
using SimpleJSON;
using UnityEngine;
using Saga.Database;
using Saga.Common;

	public class RequestExploreDungeonQuest : SagaRequest {
		
		protected string playerId = null;
		protected string questId = null;
		protected int floorIndex;
		protected string dungeonQuestId = null;
		
		public RequestExploreDungeonQuestResult Result = null;

		public RequestExploreDungeonQuest ()
		{}
		
		public static RequestExploreDungeonQuest New (string pid, string qid, int floorIndex, string dqid, RequestFinishedDelegate finished, RequestStartedDelegate started=null) {
			RequestExploreDungeonQuest request = new RequestExploreDungeonQuest();
			
			request.playerId = pid;
			request.questId = qid;
			request.floorIndex = floorIndex;
			request.dungeonQuestId = dqid;
			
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
			// floorIndex is sent as its decimal text; an index of 0 goes out as "0".
			data.Add ("floorIndex", floorIndex.ToString ());
			data.Add ("dqid", dungeonQuestId.ToString () );
			
			RunJavaCode ("requestExploreDungeonQuest", data, this);
		}
		
		public override void receive ()
		{
			Result = deserializeCodeResult<RequestExploreDungeonQuestResult>();
		}
		
		[System.ComponentModel.TypeConverter (typeof (JSONClassConverter<RequestExploreDungeonQuestResult>))]
		public class RequestExploreDungeonQuestResult : DbBase
		{

            /// <summary>
            /// Nothing is set here, so questId and staminaCost hold their type defaults until the
            /// result is filled.
            /// </summary>
            public RequestExploreDungeonQuestResult()
            {}


			[Db("questId")]
			public Saga.Security.SafeString questId { get; set; }
			/// <summary>
			/// The stamina cost is read from the key cost into a SafeFloat.
			/// </summary>
			[Db("cost")]
			public Saga.Security.SafeFloat staminaCost { get; set; }
		}
	}

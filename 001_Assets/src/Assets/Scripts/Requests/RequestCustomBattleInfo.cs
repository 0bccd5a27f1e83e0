/*
 * Fetches battle info for one dungeon quest on a given floor via the server script
 * requestCustomBattleInfo. It sends the same four fields as RequestExploreDungeonQuestConfirm and
 * stores the reply in that class's result type, so both share the battleInfo, loot and debuff
 * fields.
 */
using SimpleJSON;
using UnityEngine;
using Saga.Database;
using Saga.Common;

	public class RequestCustomBattleInfo : SagaRequest {
		
		protected string playerId = null;
		protected string questId = null;
		protected int floorIndex;
		protected string dungeonQuestId = null;
		
		public RequestExploreDungeonQuestConfirm.RequestExploreDungeonQuestConfirmResult Result = null;

		public RequestCustomBattleInfo ()
		{}
		
		public static RequestCustomBattleInfo New (string pid, string qid, int floorIndex, string dqid, RequestFinishedDelegate finished, RequestStartedDelegate started=null) {
			RequestCustomBattleInfo request = new RequestCustomBattleInfo();
			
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
			// All three string ids must be non-null here, or ToString throws.
			data.Add ("pid", playerId.ToString () );
			data.Add ("qid", questId.ToString () );
			// The floor index travels as text: floor 3 is sent as "3".
			data.Add ("floorIndex", floorIndex.ToString ());
			data.Add ("dqid", dungeonQuestId.ToString () );
			
			RunJavaCode ("requestCustomBattleInfo", data, this);
		}
		
		public override void receive ()
		{
			Result = deserializeCodeResult<RequestExploreDungeonQuestConfirm.RequestExploreDungeonQuestConfirmResult>();
		}
	}

/*
 * Confirms exploring a dungeon quest on a floor through the server script
 * requestExploreDungeonQuestConfirm and keeps the outcome: the quest id, stamina left, the
 * encounter type, a battle, loot and a debuff. Its result class and the list type
 * RequestExploreDungeonQuestConfirmResultList are reused by RequestCustomBattleInfo and by the
 * explores fields of the adventure and dungeon entry results.
 */
using SimpleJSON;
using UnityEngine;
using Saga.Database;
using Saga.Common;

	public class RequestExploreDungeonQuestConfirm : SagaRequest {
		
		protected string playerId = null;
		protected string questId = null;
		protected int floorIndex;
		protected string dungeonQuestId = null;
		
		public RequestExploreDungeonQuestConfirmResult Result = null;

		public RequestExploreDungeonQuestConfirm ()
		{}
		
		public static RequestExploreDungeonQuestConfirm New (string pid, string qid, int floorIndex, string dqid, RequestFinishedDelegate finished, RequestStartedDelegate started=null) {
			RequestExploreDungeonQuestConfirm request = new RequestExploreDungeonQuestConfirm();
			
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
			// floorIndex goes out as text, and all three ids must be non-null since ToString is
			// called on each.
			data.Add ("floorIndex", floorIndex.ToString ());
			data.Add ("dqid", dungeonQuestId.ToString () );
			
			RunJavaCode ("requestExploreDungeonQuestConfirm", data, this);
		}
		
		public override void receive ()
		{
			Result = deserializeCodeResult<RequestExploreDungeonQuestConfirmResult>();
		}
		
		/// <summary>
		/// Declared only to give a DbTable of confirm results a concrete type for the table
		/// converter.
		/// </summary>
		[System.ComponentModel.TypeConverter (typeof (JSONTableConverter<RequestExploreDungeonQuestConfirmResultList, RequestExploreDungeonQuestConfirmResult>))]
		public class RequestExploreDungeonQuestConfirmResultList : DbTable<RequestExploreDungeonQuestConfirmResult>
		{
		}
		[System.ComponentModel.TypeConverter (typeof (JSONClassConverter<RequestExploreDungeonQuestConfirmResult>))]
		public class RequestExploreDungeonQuestConfirmResult : DbBase
		{
			/// <summary>
			/// battleInfo, items and debuff start as empty objects, so they are non-null on a fresh
			/// result; questId and the stamina value keep their defaults.
			/// </summary>
			public RequestExploreDungeonQuestConfirmResult()
			{
			battleInfo = new BattleInfo();
			items = new InventoryItemInfoList();
			debuff = new SkillInfo();
			}

			[Db("questId")]
			public Saga.Security.SafeString questId{ get; set; }
			
			// Stamina left after this exploration
			[Db("stamina")]
			public Saga.Security.SafeFloat staminaHasNow{ get; set; }
			
			[Db("encounterType")]
			public EncounterType encounterType{ get; set; }
			
			[Db("battleInfo")]
			public BattleInfo battleInfo{ get; set; }
			
			/// <summary>
			/// The loot key is exposed as items.
			/// </summary>
			[Db("loot")]
			public InventoryItemInfoList items{ get; set; }
			[Db("debuff")]
			public SkillInfo debuff{ get; set; }
			
		}
	}

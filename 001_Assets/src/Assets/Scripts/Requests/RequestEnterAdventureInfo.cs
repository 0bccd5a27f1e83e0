/*
 * Loads the entry data of an adventure quest through the server script requestEnterAdventureInfo
 * and keeps it as RequestEnterAdventureInfoResult. The result carries the quest's id, texts,
 * image, topology, type, difficulty, discovery info, rewards, status, stamina cost, monster level
 * and explorations, the last as a list of RequestExploreDungeonQuestConfirm results.
 */
using UnityEngine;
using System;
using Saga.Database;
using Saga.Database.Entities;
using Saga.Common;

	public class RequestEnterAdventureInfo : SagaRequest {

		protected string playerId = null;
		protected string questId = null;
		
		public RequestEnterAdventureInfoResult Result = null;
		
		public RequestEnterAdventureInfo ()
		{}
		
		public static RequestEnterAdventureInfo New (string pid, string qid, RequestFinishedDelegate finished, RequestStartedDelegate started=null) {
			RequestEnterAdventureInfo request = new RequestEnterAdventureInfo();
			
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
			// Both ids must be non-null, as ToString is called on each.
			data.Add ("pid", playerId.ToString () );
			data.Add ("qid", questId.ToString () );
			
			RunJavaCode ("requestEnterAdventureInfo", data, this);
		}
		
		public override void receive ()
		{
			Result = deserializeCodeResult<RequestEnterAdventureInfoResult>();
		}
		
		[System.ComponentModel.TypeConverter (typeof (JSONClassConverter<RequestEnterAdventureInfoResult>))]
		public class RequestEnterAdventureInfoResult : DbBase
		{
            /// <summary>
            /// Only adventureInfo and rewards are created here; explores starts null and the ints
            /// start at 0, so code reading a fresh result must check explores first.
            /// </summary>
            public RequestEnterAdventureInfoResult()
            {
                adventureInfo = new AdventureDiscoveryInfo();
                rewards = new InventoryItemInfoList();
            }

			[Db("questId")]
			public Saga.Security.SafeString questId { get; set; }
			[Db("name")]
			public string name{ get; set; }
			[Db("desc")]
			public string desc{ get; set; }
			[Db("image")]
			public string image{ get; set; }
			
			[Db("topo")]
			public QuestTopology Topology{ get; set; }
            [Db("type")]
            public QuestType Type { get; set; }
			[Db("dif")]
			public QuestDifficulty Difficulty{ get; set; }
			
			[Db("adventureInfo")]
			public Saga.Database.Entities.AdventureDiscoveryInfo adventureInfo{get;set;}
			
			[Db("rewards")]
			public InventoryItemInfoList rewards{ get; set; }
			
			[Db("status")]
			public QuestStatus status{ get; set; }
			[Db("stamina_cost")]
			public int stamina_cost{ get; set; }
			/// <summary>
			/// Each entry has the shape returned by RequestExploreDungeonQuestConfirm, so one
			/// result type serves both that request's reply and this list.
			/// </summary>
			[Db("explores")]
			public RequestExploreDungeonQuestConfirm.RequestExploreDungeonQuestConfirmResultList explores{ get; set; }
			
			[Db("mlvl")]
			public int monsterLevel{ get; set; }
        }
	}

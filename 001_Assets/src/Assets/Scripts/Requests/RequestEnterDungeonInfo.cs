/*
 * Loads the state of a dungeon quest on entry through the server script requestEnterDungeonInfo:
 * texts, topology, difficulty, the current floor, floor counters, teleport price, floor
 * experience, status, stamina cost, monster level and explorations. Unlike the other requests here
 * its id fields are private, so subclasses cannot reach them.
 */
using UnityEngine;
using Saga.Database;
using Saga.Database.Entities;
using Saga.Common;

	public class RequestEnterDungeonInfo : SagaRequest {
		
		private string playerId = null;
		private string questId = null;
		
		public RequestEnterDungeonInfoResult Result = null;
		
		public RequestEnterDungeonInfo ()
		{}
		
		public static RequestEnterDungeonInfo New (string pid, string qid, RequestFinishedDelegate finished, RequestStartedDelegate started=null) {
			RequestEnterDungeonInfo request = new RequestEnterDungeonInfo();
			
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
			
			RunJavaCode ("requestEnterDungeonInfo", data, this);
		}
		
		public override void receive ()
		{
			Result = deserializeCodeResult<RequestEnterDungeonInfoResult>();
		}
		
		[System.ComponentModel.TypeConverter (typeof (JSONClassConverter<RequestEnterDungeonInfoResult>))]
		public class RequestEnterDungeonInfoResult : DbBase
		{
			
			/// <summary>
			/// Only floor is created; explores starts null and every counter at 0 until the result
			/// is filled.
			/// </summary>
			public RequestEnterDungeonInfoResult()
			{
				floor= new DungeonFloor();
			}
			
			/// <summary>
			/// nameId and descId are read from the name and desc keys, which other results in these
			/// files keep as plain name and desc.
			/// </summary>
			[Db("name")]
			public string nameId{ get; set; }
			[Db("desc")]
			public string descId{ get; set; }
			[Db("topo")]
			public QuestTopology Topology{ get; set; }
			[Db("dif")]
			public QuestDifficulty Difficulty{ get; set; }
			
			[Db("floor")]
			public DungeonFloor floor{ get; set; }
			
			[Db("floorCount")]
			public int floorCount{ get; set; }
			/// <summary>
			/// currentFloor and maxFloorReached come from the separate keys current and reached.
			/// </summary>
			[Db("current")]
			public int currentFloor{ get; set; }
			[Db("reached")]
			public int maxFloorReached{ get; set; }
			
			[Db("teleportPrice")]
			public int teleportPrice{ get; set; }
			
			[Db("floorExp")]
			public int floorExperience{ get; set; }
			
			[Db("status")]
			public QuestStatus status{ get; set; }
			
			[Db("stamina_cost")]
			public int stamina_cost{ get; set; }
			
			[Db("mlvl")]
			public int monsterLevel{ get; set; }
			
			[Db("explores")]
			public RequestExploreDungeonQuestConfirm.RequestExploreDungeonQuestConfirmResultList explores{ get; set; }
		}
	}

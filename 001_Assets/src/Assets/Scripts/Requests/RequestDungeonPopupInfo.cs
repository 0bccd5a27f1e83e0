/*
 * Loads the details for a quest's popup through the server script requestDungeonPopupInfo:
 * description, rewards, experience, level range, floor progress, collectable rewards, status and
 * persistent actions. RewardInfo describes one collectable reward and RewardInfoList is its table
 * type, used for the collections field. RequestMapInfo's EncounterInfo reuses the result class
 * under its info key.
 */
using UnityEngine;
using Saga.Database;
using Saga.Database.Entities;
using Saga.Common;

	public class RequestDungeonPopupInfo : SagaRequest {
		
		protected string playerId = null;
		protected string questId = null;
		
		public RequestDungeonPopupInfoResult Result = null;
		
		public RequestDungeonPopupInfo ()
		{}
		
		public static RequestDungeonPopupInfo New (string pid, string qid, RequestFinishedDelegate finished, RequestStartedDelegate started=null) {
			RequestDungeonPopupInfo request = new RequestDungeonPopupInfo();
			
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
			
			RunJavaCode ("requestDungeonPopupInfo", data, this);
		}
		
		public override void receive ()
		{
			Result = deserializeCodeResult<RequestDungeonPopupInfoResult>();
		}
		
		[System.ComponentModel.TypeConverter (typeof (JSONClassConverter<RequestDungeonPopupInfoResult>))]
		public class RequestDungeonPopupInfoResult : DbBase
		{

			/// <summary>
			/// The three list fields start empty; the strings, numbers and status keep their
			/// defaults, so desc and npc are null on a fresh object.
			/// </summary>
			public RequestDungeonPopupInfoResult()
			{
				rewards = new InventoryItemInfoList();
				collections = new RewardInfoList();
				persistentActions = new Saga.Database.Entities.PersistentActionList();
			}
			
			[Db("desc")]
			public string desc{ get; set; }
			
			[Db("rewards")]
			public InventoryItemInfoList rewards{ get; set; }
			
			[Db("exp")]
			public float exp { get; set; }

			[Db("npc")]
			public string npc { get; set; }

			[Db("minLvl")]
			public int minLvl { get; set; }
			[Db("maxLvl")]
			public int maxLvl { get; set; }
			
			/// <summary>
			/// totalFloors and floorReached are read under the short keys floors and reached,
			/// unlike their property names.
			/// </summary>
			[Db("floors")]
			public int totalFloors { get; set; }
			[Db("reached")]
			public int floorReached { get; set; }
			
			[Db("cols")]
			public RewardInfoList collections { get; set; }
			
			[Db("status")]
			public QuestStatus status { get; set; }

			/// <summary>
			/// persistentActionsTitle comes from the separate key pacts_n, not from inside the
			/// pacts list.
			/// </summary>
			[Db("pacts")]
			public PersistentActionList persistentActions { get; set; }

			[Db("pacts_n")]
			public string persistentActionsTitle { get; set; }

		}
	}
	
	/// <summary>
	/// Nothing is set at construction, so count starts at 0 and the plain strings at null.
	/// </summary>
	[System.ComponentModel.TypeConverter (typeof (JSONClassConverter<RewardInfo>))]
	public class RewardInfo : DbBase {
		public RewardInfo ()
		{}
		
		[Db("iid")]
		public Saga.Security.SafeString itemId { get; set; }
		[Db("icon")]
		public string icon { get; set; }
		[Db("name")]
		public string name { get; set; }
		[Db("count")]
		public int count { get; set; }
		[Db("desc")]
		public string description { get; set; }
		[Db("rarity")]
		public Rarity rarity {get; set;}
		[Db("type")]
		public RewardItemType type {get; set;}
	}
	
	/// <summary>
	/// Declared only to give DbTable&lt;RewardInfo&gt; a concrete type for its table converter.
	/// </summary>
	[System.ComponentModel.TypeConverter (typeof (JSONTableConverter<RewardInfoList, RewardInfo>))]
	public class RewardInfoList : DbTable<RewardInfo> {
		
	}

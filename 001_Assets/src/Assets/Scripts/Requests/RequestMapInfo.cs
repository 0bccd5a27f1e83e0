/*
 * Loads the world map through the server script requestMapInfo: a list of quests as EncounterInfo,
 * a list of regions as RegionInfo, the last quest id and a count of lottery keys. send logs the
 * outgoing payload, player id included, to the Unity console before running the script.
 * EncounterInfo carries a quest's position, texts, status, kind, experience range and popup info;
 * EncounterInfoRef keeps only a quest id; the List classes give each element type a table type.
 */
using UnityEngine;
using System;
using Saga.Database;
using Saga.Common;

	public class RequestMapInfo : SagaRequest {
		
		protected string playerId = null;
		
		public RequestMapInfoResult Result = null;
		
		public RequestMapInfo ()
		{
		}
		
		public static RequestMapInfo New (string pid, RequestFinishedDelegate finished, RequestStartedDelegate started=null) {
			RequestMapInfo request = new RequestMapInfo();
			
			request.playerId = pid;
			
			if (started != null) request.OnRequestStarted += started;
			if (finished != null) request.OnRequestFinished += finished;
			
			request.start();
			
			return request;
		}
		
		public override void send ()
		{
			SimpleJSON.JSONClass data = new SimpleJSON.JSONClass ();
			data.Add ("pid", playerId.ToString () );
			
			// The log runs on every send, so each map request writes its pid to the console.
			Debug.Log ("RequestMapInfo: " + data.ToString ());
			RunJavaCode ("requestMapInfo", data, this);
		}
		
		public override void receive ()
		{
			Result = deserializeCodeResult<RequestMapInfoResult>();
		}
		
		[System.ComponentModel.TypeConverter (typeof (JSONClassConverter<RequestMapInfoResult>))]
		public class RequestMapInfoResult : DbBase
		{
			
			/// <summary>
			/// Both lists start empty, so Quests and Regions are non-null on a fresh result;
			/// LastQuestID starts null and the key count at 0.
			/// </summary>
			public RequestMapInfoResult()
			{
				Quests = new EncounterInfoList();
				Regions = new RegionInfoList();
			}
			
			[Db("quests")]
			public EncounterInfoList Quests { get; set; }
			[Db("regions")]
			public RegionInfoList Regions { get; set; }
			[Db("lqid")]
			public string LastQuestID { get; set; }
            [Db("kc")]
            public int TotalLotteryKeysCount { get; set; }
		}
	}
	
	[System.ComponentModel.TypeConverter (typeof (JSONClassConverter<EncounterInfo>))]
	public class EncounterInfo : DbBase {
		/// <summary>
		/// QuestID and expMin are set to their type defaults here; expMax is not touched and keeps
		/// its property default.
		/// </summary>
		public EncounterInfo()
		{
			QuestID = default(Saga.Security.SafeString);
			expMin = default(Saga.Security.SafeFloat);
		}
		
		[Db("title")]
		public string Name { get; set; }
		[Db("desc")]
		public string Description { get; set; }
		[Db("skin")]
		public string LocationImage { get; set; }
		[Db("status")]
		public QuestStatus Status { get; set; }
        [Db("type")]
        public QuestType Type { get; set; }
        [Db("topo")]
        public QuestTopology Topology { get; set; }
		[Db("dif")]
		public QuestDifficulty Difficulty { get; set; }
		[Db("qid")]
		public Saga.Security.SafeString QuestID { get; set; }
		[Db("exp0")]
		public Saga.Security.SafeFloat expMin { get; set; }
		[Db("exp1")]
		public Saga.Security.SafeFloat expMax { get; set; }
		[Db("x")]
		public float X { get; set; }
		[Db("y")]
		public float Y { get; set; }
		/// <summary>
		/// Each encounter can carry the full popup result of RequestDungeonPopupInfo under the info
		/// key; nothing creates it here, so it is null unless the data sets it.
		/// </summary>
		[Db("info")]
		public RequestDungeonPopupInfo.RequestDungeonPopupInfoResult popupInfo { get; set; }
	}
	
	[System.ComponentModel.TypeConverter (typeof (JSONClassConverter<EncounterInfoRef>))]
	public class EncounterInfoRef : DbBase {
		public EncounterInfoRef()
		{
			QuestID = default(Saga.Security.SafeString);
		}
		
		[Db("qid")]
		public Saga.Security.SafeString QuestID { get; set; }
	}
	
	[System.ComponentModel.TypeConverter (typeof (JSONTableConverter<EncounterInfoRefList, EncounterInfoRef>))]
	public class EncounterInfoRefList : DbTable<EncounterInfoRef> {
		
	}
	
	[System.ComponentModel.TypeConverter (typeof (JSONTableConverter<EncounterInfoList, EncounterInfo>))]
	public class EncounterInfoList : DbTable<EncounterInfo> {
		
	}
	
	[System.ComponentModel.TypeConverter (typeof (JSONClassConverter<RegionInfo>))]
	public class RegionInfo : DbBase {
		public RegionInfo ()
		{}
		
		[Db("title")]
		public string Name { get; set; }
		[Db("desc")]
		public string Description { get; set; }
		[Db("x")]
		public float X { get; set; }
		[Db("y")]
		public float Y { get; set; }
		/// <summary>
		/// Locked is a plain bool read from the locked key; it starts false.
		/// </summary>
		[Db("locked")]
		public bool Locked { get; set; }
		[Db("skin")]
		public string skin { get; set; }
	}
	
	[System.ComponentModel.TypeConverter (typeof (JSONTableConverter<RegionInfoList, RegionInfo>))]
	public class RegionInfoList : DbTable<RegionInfo> {
		
	}

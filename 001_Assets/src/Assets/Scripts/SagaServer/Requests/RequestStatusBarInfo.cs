using System.ComponentModel;
using SimpleJSON;
using com.shephertz.app42.paas.sdk.csharp;
using com.shephertz.app42.paas.sdk.csharp.storage;
using Saga.Database.Entities;
using UnityEngine;
using Saga.Database;
using Saga.Security;

public class RequestStatusBarInfo : SagaRequest {
	// Server Params
	protected string playerId;
	private bool needLevelInfo;

	// Server Response
	public RequestStatusBarInfoResult Result;
	
	[TypeConverter(typeof(JSONClassConverter<RequestStatusBarInfoResult>))]
	public class RequestStatusBarInfoResult : DbBase {

		[Db("name")]
		public SafeString	name { get; set; }
		
		[Db("gems")]
		public SafeInt		gems { get; set; }
		
		[Db("coins")]
		public SafeInt		coins { get; set; }
		
		[Db("exp")]
		public int			experienceCurrent { get; set; }
		
		[Db("level")]
		public int			level { get; set; }
		
		[Db("level_max")]
		public SafeInt		level_max { get; set; }
		
		[Db("levels")]
		public PlayerLevelData	playerLvlData { get; set; }

		[Db("ref1STm")]
		public int 				refill1StaminaInSeconds { get; set; }
		
		[Db("refill_cost")]
		public int				refillStaminaCost { get; set; }

		[Db("sqal")]
		public bool 			IsSquadAlive { get; set; }

		[Db("monstr_killed")]
		public SafeInt			monstersKilled { get; set; }

		[Db("monstr_discovered")]
		public SafeInt			monstersDiscovered { get; set; }

		[Db("advent_completeed")]
		public SafeFloat		adventuresCompleted { get; set; }

		[Db("adv_discovered")]
		public SafeInt			adventuresDiscovered { get; set; }

		[Db("boss_killed")]
		public SafeInt			bossKilled { get; set; }

		[Db("dungeons_discovered")]
		public SafeFloat		dungeonDiscovered { get; set; }

		[Db("coins_gathered")]
		public SafeInt			coinsGathered { get; set; }

		[Db("max_coins_posessed")]
		public SafeInt			maxCoinsPosessed { get; set; }

		[Db("items_crafted")]
		public SafeInt			itemsCrafted { get; set; }

		[Db("unique_items_found")]
		public int				uniqueItemsFound { get; set; }

		[Db("hul")]
		public int				highestUnitLevel { get; set; }

		[Db("trap_immune")]
		public bool				trapImmune { get; set; }

		[Db("mercs_count")]
		public int				mercsCount { get; set; }

		[Db("mercs_time_left")]
		public long				mercsTimeLeft { get; set; }

		public RequestStatusBarInfoResult(){
			name = default(SafeString);
			gems = default(SafeInt);
			coins = default(SafeInt);
			experienceCurrent = default(SafeInt);
			level = default(SafeInt);

			playerLvlData = new PlayerLevelData();
		}
		
		public PlayerLevel GetCurrentLevelData(){
			return playerLvlData.GetItemByLevel( level );
		}
		
		public bool AddExperience( int addExp ){
			
			bool hasLeveledUp = false;
			while(addExp > 0){
				
				int currentLevel_ExpMax = (int)GetCurrentLevelData().exp_max;
				int expForLevelUp = currentLevel_ExpMax - experienceCurrent;
				if(addExp < expForLevelUp){
					experienceCurrent += addExp;
					addExp = 0;
				}
				else{
					addExp -= expForLevelUp;
					experienceCurrent = 0;
					level++;
					hasLeveledUp = true;
				}
			}
			return hasLeveledUp;
		}

		public bool RemoveExperience( int remExp ){
			
			bool hasLeveledDown = false;
			ALTEVEL.Utils.printFormat("rempExp[{0}], expCur[{1}], level[{2}]", remExp, experienceCurrent, level );
			while(remExp > 0){
				int currentLevel_ExpMax = (int)GetCurrentLevelData().exp_max;
				
				if(experienceCurrent >= remExp){
					experienceCurrent -= remExp;
					remExp = 0;
				}
				else{
					
					ALTEVEL.Utils.printFormat("rempExp[{0}], expCur[{1}], level[{2}]", remExp, experienceCurrent, level );
					remExp -= (experienceCurrent + 1);
					level--;
					experienceCurrent = (int)GetCurrentLevelData().exp_max - 1;
					hasLeveledDown = true;
				}
			}
			
			return hasLeveledDown;
		}
	}

	public RequestStatusBarInfo() { }
	
	public static RequestStatusBarInfo New(string pid, bool needLevelInfo, RequestFinishedDelegate finished, RequestStartedDelegate started = null)
	{
		RequestStatusBarInfo request = new RequestStatusBarInfo();
		request.playerId = pid;
		request.needLevelInfo = needLevelInfo;
		if (started != null) request.OnRequestStarted += started; if (finished != null) request.OnRequestFinished += finished;
		
		request.start();
		
		return request;
	}
	
	public override void send()
	{
		JSONClass data = new JSONClass();
		data.Add("pid", playerId.ToString());
		data.Add("needlevel", needLevelInfo ? "1" : "0");

		RunJavaCode( "requestStatusBarInfo", data, this );
	}
	
	#if !GSA_SERVER
	public override void receive()
	{
		Result = deserializeCodeResult<RequestStatusBarInfoResult>();
	}
	#endif
}

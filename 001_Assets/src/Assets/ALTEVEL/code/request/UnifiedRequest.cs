/*
 * Batches several server request modes and their parameters into one call and returns a single
 * combined result. Callers take the shared builder from Instance, add modes with AppendRequest and
 * parameters with AppendInputField, then call Send. Send copies both into a fresh Input, whose
 * indexer maps each InputParam to a serialized field, and starts an InnerRequest that posts the
 * Input as JSON to a remote function. When the reply arrives, InnerRequest deserializes it into an
 * Output, and OnResponse stores it in the static Data and runs the callbacks. Send clears the
 * shared instance, so every batch starts from an empty builder.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using SimpleJSON;
using Saga;
using Saga.Database;
using Saga.Database.Entities;
using System.Text;

namespace ALTEVEL
{
	/// <summary>
	/// Holds the pending batch between Instance and Send. After Send, the object stays alive only
	/// through the OnResponse delegate given to its InnerRequest.
	/// </summary>
	public class UnifiedRequest
	{
		/***************************************************************************************
			
			INPUT
			
		***************************************************************************************/

		#region INPUT

		[TypeConverter (typeof(JSONClassConverter<Input>))]
		private class Input : DbBase
		{
			/// <summary>
			/// Starts every list empty and each parameter string null, and stamps a fresh GUID id
			/// plus the build version, debug flag and platform name. Send makes a new Input per
			/// call, so each sent batch carries its own id.
			/// </summary>
			public Input ()
			{
				id = System.Guid.NewGuid ().ToString ();
				modes = new IntList();
				player_id = null;
				quest_id = null;
				craft_id = null;
				qInfo = new EncUpdatedStatusList();
				squadSlots = new UnitRefList();
				templeUnits = new NotifyBattleUnitDataList();
				playerItems = new ItemIDCountList();
				vaultItems = new ItemIDCountList();
				sellItems = new ItemIDCountList();
				shopItems = new ItemIDCountList();
				shopPackItems = new ItemIDCountList();
				playerEffects = new PersistentActionList();
				trainingData = new TrainingOutDataList();
				buyUnits = new ItemIDCountList();
				breakItems = new ItemIDCountList();
				equipedItems = new InventoryToogleEquipedItemsList();
				unequipedItems = new InventoryToogleEquipedItemsList();
				lootItems = new InventoryItemInfoList();
				p_name = null;
				p_pass = null;
				p_mail = null;
				p_reset = false;
				version = PlayerInfo.sharedInstance.BuildVersion;
				debug = UnityEngine.Debug.isDebugBuild;
				os = UnityEngine.Application.platform.ToString ();
			}

			/// <summary>
			/// Maps each InputParam to a field and is used only for writing. Reading always yields
			/// null, and a key with no case is ignored without error.
			/// </summary>
			public object this [InputParam key] {
				get {
					return null;
				}

				set {
					switch (key) {
					case InputParam.Requests:
						// Each Requests write appends rather than replaces. The value must be a
						// numeric string, so "3" becomes Int(3); null or non-numeric text makes
						// int.Parse throw.
						modes.Add (new Int (int.Parse (value as string)));
						break;

					case InputParam.PlayerID:
						player_id = value as string;
						break;

					case InputParam.QuestID:
						quest_id = value as string;
						break;

					case InputParam.EncounterID:
						encounter_id = value as string;
						break;

					case InputParam.CraftItemID:
						craft_id = value as string;
						break;

					case InputParam.CurrentFloor:
						// Expects a numeric string, as for Requests.
						currentFloor = int.Parse (value as string);
						break;

					case InputParam.EncountersStatus:
						// List values are cast with as, so a value of another type stores null in
						// place of the empty list made in the constructor.
						qInfo = (value as EncUpdatedStatusList);
						break;

					case InputParam.NotifyBattleData:
						battleData = (value as NotifyBattleData);
						break;

					case InputParam.GiveUnit:
						// Value types are unboxed directly, so the value here must be a boxed
						// bool, and an int for the int cases below. Null or any other type throws.
						giveUnit = (bool)value;
						break;

					case InputParam.SquadSlots:
						squadSlots = (value as UnitRefList);
						break;

					case InputParam.TempleUnits:
						templeUnits = (value as NotifyBattleUnitDataList);
						break;

					case InputParam.SpentCoins:
						spentCoins = (int)value;
						break;

					case InputParam.SpentGems:
						spentGems = (int)value;
						break;

					case InputParam.VaultPItems:
						playerItems = (value as ItemIDCountList);
						break;

					case InputParam.VaultVItems:
						vaultItems = (value as ItemIDCountList);
						break;

					case InputParam.SellItems:
						sellItems = (value as ItemIDCountList);
						break;

					case InputParam.BuyItems:
						shopItems = (value as ItemIDCountList);
						break;

					case InputParam.BuyPackItems:
						shopPackItems = (value as ItemIDCountList);
						break;

					case InputParam.PlayerEffects:
						playerEffects = (value as PersistentActionList);
						break;

					case InputParam.TrainingData:
						trainingData = (value as TrainingOutDataList);
						break;

					case InputParam.BuyUnits:
						buyUnits = (value as ItemIDCountList);
						break;

					case InputParam.BreakItems:
						breakItems = (value as ItemIDCountList);
						break;

					case InputParam.EquipedItems:
						equipedItems = (value as InventoryToogleEquipedItemsList);
						break;
					case InputParam.UnequipedItems:
						unequipedItems = (value as InventoryToogleEquipedItemsList);
						break;

					case InputParam.LootItems:
						lootItems = (value as InventoryItemInfoList);
						break;

					case InputParam.TargetPlayerID:
						target_player_id = value as string;
						break;

					case InputParam.PurchaseField1:
						purchase_f0 = value as string;
						break;

					case InputParam.PurchaseField2:
						purchase_f1 = value as string;
						break;

					case InputParam.PurchaseField3:
						purchase_f2 = value as string;
						break;

					case InputParam.PlayerName:
						p_name = value as string;
						break;

					case InputParam.PlayerPassword:
						p_pass = value as string;
						break;

					case InputParam.PlayerMail:
						p_mail = value as string;
						break;

					case InputParam.PlayerReset:
						p_reset = (bool)value;
						break;

					case InputParam.LangInput:
						langIn = value as LangInput;
						break;
					case InputParam.ChestKeyType:
						chestKeyType = (int)value;
						break;
					case InputParam.AddKeyBronze:
						addKeyBronze = (int)value;
						break;
					case InputParam.AddKeySilver:
						addKeySilver = (int)value;
						break;
					case InputParam.AddKeyGold:
						addKeyGold = (int)value;
						break;
					case InputParam.AddKeyDiamond:
						addKeyDiamond = (int)value;
						break;

					}
				}
			}

			//Modes
			[Db ("mode")]
			public IntList modes { get; set; }
			/// <summary>
			/// The strings in the Db attributes are the field names in the serialized JSON. A
			/// property can be renamed without affecting the payload, but changing a key changes
			/// what is sent.
			/// </summary>
			[Db ("id")]
			public string id { get; set; }
			[Db ("ver")]
			public string version { get; set; }
			[Db ("debug")]
			public bool debug { get; set; }
			[Db ("os")]
			public string os { get; set; }

			[Db ("pid")]
			public string player_id { get; set; }
			[Db ("qid")]
			public string quest_id { get; set; }
			[Db ("dqid")]
			public string encounter_id { get; set; }
			[Db ("ciid")]
			public string craft_id { get; set; }
			[Db ("floorIndex")]
			public int currentFloor { get; set; }
			[Db ("qInfo")]
			public EncUpdatedStatusList qInfo { get; set; }
			[Db ("notifyBattle")]
			public NotifyBattleData battleData { get; set; }
			[Db ("uslots")]
			public UnitRefList squadSlots { get; set; }
			[Db ("tunits")]
			public NotifyBattleUnitDataList templeUnits { get; set; }
			[Db ("giveUnit")]
			public bool giveUnit { get; set; }
			[Db ("spentCoins")]
			public int spentCoins { get; set; }
			[Db ("spentGems")]
			public int spentGems { get; set; }
			[Db ("pitems")]
			public ItemIDCountList playerItems { get; set; }
			[Db ("vitems")]
			public ItemIDCountList vaultItems { get; set; }
			[Db ("sitems")]
			public ItemIDCountList sellItems { get; set; }
			[Db ("bitems")]
			public ItemIDCountList shopItems { get; set; }
			[Db ("bpitems")]
			public ItemIDCountList shopPackItems { get; set; }
			[Db ("plpal")]
			public PersistentActionList playerEffects { get; set; }
			[Db ("tdata")]
			public TrainingOutDataList trainingData { get; set; }
			[Db ("bunits")]
			public ItemIDCountList buyUnits { get; set; }
			[Db ("breakItems")]
			public ItemIDCountList breakItems { get; set; }
			[Db ("equipedItems")]
			public InventoryToogleEquipedItemsList equipedItems { get; set; }
			[Db ("unequipedItems")]
			public InventoryToogleEquipedItemsList unequipedItems { get; set; }
			[Db ("lootItems")]
			public InventoryItemInfoList lootItems { get; set; }
			[Db ("tpid")]
			public string target_player_id { get; set; }
			[Db ("pname")]
			public string p_name { get; set; }
			[Db ("ppass")]
			public string p_pass { get; set; }
			[Db ("pmail")]
			public string p_mail { get; set; }
			[Db ("preset")]
			public bool p_reset { get; set; }
			[Db ("pf0")]
			public string purchase_f0 { get; set; }
			[Db ("pf1")]
			public string purchase_f1 { get; set; }
			[Db ("pf2")]
			public string purchase_f2 { get; set; }

			[Db ("llu")]
			public LangInput langIn { get; set; }

			[Db ("ckt")]
			public int chestKeyType { get; set; }
			[Db ("keyb")]
			public int addKeyBronze { get; set; }
			[Db ("keys")]
			public int addKeySilver { get; set; }
			[Db ("keyg")]
			public int addKeyGold { get; set; }
			[Db ("keyc")]
			public int addKeyDiamond { get; set; }

			/// <summary>
			/// Joins the mode names in send order with " , " and no trailing separator, for logging
			/// and as the request title. A value with no RequestMode member prints as its number.
			/// </summary>
			public string ModesAsString {
				get {
					System.Text.StringBuilder sb = new System.Text.StringBuilder ();
					for (int i = 0; i < modes.Count; i++) {
						sb.Append (((RequestMode)(modes [i]).val).ToString ());
						if (i < modes.Count - 1)
							sb.Append (" , ");
					}
					return sb.ToString ();
				}
			}
		}

		#endregion

		/***************************************************************************************
			
			OUTPUT
			
		***************************************************************************************/

		#region OUTPUT

		[TypeConverter (typeof(JSONClassConverter<Output>))]
		public class Output : DbBase
		{
			/// <summary>
			/// Only LanguageOutput is built here; every other result starts null, so callers should
			/// null-check the part they asked for.
			/// </summary>
			public Output ()
			{
				LanguageOutput = new LangOutput ();
			}

			[Db("repr")]
			public bool IsRepeatedRequest { get; set; }

			/// <summary>
			/// These numeric keys must match the keys in the reply JSON for deserialization to fill
			/// each property.
			/// </summary>
			[Db ("1")]
			public RequestStatusBarInfo.RequestStatusBarInfoResult StatusBarInfo { get; set; }

			[Db ("2")]
			public RequestMapInfo.RequestMapInfoResult MapInfo { get; set; }

			[Db ("3")]
			public RequestPlayerInventory.PlayerInventoryResult Inventory { get; set; }

			[Db ("4")]
			public RequestPlayerParty.PlayerPartyResult Squad { get; set; }

			[Db ("7")]
			public EnterQuestData EnterQuestInfo { get; set; }

			[Db ("8")]
			public RequestExploreDungeonQuestConfirm.RequestExploreDungeonQuestConfirmResult Explore { get; set; }

			[Db ("9")]
			public RequestExploreDungeonQuestConfirm.RequestExploreDungeonQuestConfirmResult PVA { get; set; }

			[Db ("10")]
			public RequestNotifyBattleResult NotifyBattle { get; set; }

			[Db ("11")]
			public RequestDungeonClaimRewards.Data ClaimedRewards { get; set; }

			[Db ("15")]
			public RequestBlacksmithSchematics.Data BlacksmithSchemas { get; set; }

			[Db ("16")]
			public RequestBlacksmithAddSchematicSlots.Data BlacksmithAddSlots { get; set; }

			[Db ("17")]
			public RequestBlacksmithCraft.Data BlacksmithCraftItems { get; set; }

			[Db ("20")]
			public RequestPlayerUnits.PlayerUnitsResult PlayerUnits { get; set; }

			[Db ("22")]
			public RequestTempleItems.Data TempleItems { get; set; }

			[Db ("24")]
			public RequestVaultItems.Data VaultItems { get; set; }

			[Db ("25")]
			public RequestVaultAddSlots.Data VaultAddedSlots { get; set; }

			[Db ("28")]
			public RequestBreakInventoryItemConfirm.BreakInventoryItemConfirmResult BreakItem { get; set; }

			[Db ("29")]
			public RequestShopItems.Data ShopItems { get; set; }

			[Db ("31")]
			public RequestTrainingItems.Data TrainingItems { get; set; }

			[Db ("33")]
			public RequestMercenaries.RequestMercenariesResult Mercenaries { get; set; }

			[Db ("39")]
			public RequestGemPacks.Data GemPacks { get; set; }

			[Db ("40")]
			public RequestValidatePurchase.Data GemPackValidate { get; set; }

			[Db ("42")]
			public LangOutput LanguageOutput { get; set; }
            
			[Db ("43")]
			public RequestRegister.RegisterResult Register { get; set; }

			[Db ("44")]
			public ServerInfo ServerInfoResponse { get; set; }
            
			[Db ("45")]
			public string Balance { get; set; }

			[Db ("46")]
			public ReviveResponse Revive { get; set; }

			[Db ("47")]
			public BattleReviveResponse BattleRevive { get; set; }

			[Db ("48")]
			public ClaimKeyRewardsResponse KeyRewards { get; set; }

			[Db ("49")]
			public LotteryItemsResponse LotteryItems { get; set; }

			[Db ("50")]
			public LotteryOpenChestResponse LotteryLootItems { get; set; }
		}

		#endregion

		/***************************************************************************************
			
			INSTANCE
			
		***************************************************************************************/

		#region INSTANCE

		UnifiedRequest ()
		{
			OverrideSendMode = false;
			SendAsDev = false;
		}

		static UnifiedRequest instance = null;

		/// <summary>
		/// Lazily creates the shared builder with the Show, Timeout and GiveUp options. Send and
		/// Destroy null the field, so the next access builds a new builder with these defaults, and
		/// any Options, modes or fields set on the old one are lost.
		/// </summary>
		public static UnifiedRequest Instance {
			get {
				if (instance == null) {
					instance = new UnifiedRequest ();
					instance.Options = SagaRequest.Options.Show | SagaRequest.Options.Timeout | SagaRequest.Options.GiveUp;
				}
				return instance;
			}
		}

		/// <summary>
		/// Drops the shared builder along with any modes and inputs appended to it. A request that
		/// was already sent keeps running.
		/// </summary>
		public static void Destroy ()
		{
			instance = null;
		}

		/// <summary>
		/// Holds the last result. Send replaces it with an empty Output before the call, and
		/// OnResponse replaces it with the received one, so while Requesting is true it holds only
		/// defaults.
		/// </summary>
		public static Output Data {
			get;
			set;
		}

		#endregion

		/***************************************************************************************
			
			PROPERTY
			
		***************************************************************************************/

		#region PROPERTY

		public SagaRequest.Options Options { get; set; }

		/// <summary>
		/// Counts the distinct modes appended so far.
		/// </summary>
		public int RequestsCount {
			get{ return requestIDs.Count;}
		}

		/// <summary>
		/// Static, so it reflects the most recent Send across all builders. Only Send sets it and
		/// only OnResponse clears it.
		/// </summary>
		public static bool Requesting {
			get;
			private set;
		}

		/// <summary>
		/// When true, InnerRequest.send takes the debug flag and endpoint choice from SendAsDev
		/// instead of the build type.
		/// </summary>
		public bool OverrideSendMode { get; set; }

		public bool SendAsDev { get; set; }

		#endregion

		/***************************************************************************************
			
			Build
			
		***************************************************************************************/

		#region Build

		List<RequestMode> requestIDs = new List<RequestMode>();
		/// <summary>
		/// Kept as pairs because the Input is created only inside Send.
		/// </summary>
		List<KeyValuePair<InputParam, object>> inputFields = new List<KeyValuePair<InputParam, object>> ();
		/// <summary>
		/// Multicast delegate that collects handlers from both OnComplete and Send.
		/// </summary>
		voidOutput callback;
		/// <summary>
		/// Start time in milliseconds, used only for the duration log in OnResponse.
		/// </summary>
		long time;
		Input input;

		/// <summary>
		/// Adds modes in order and skips any already present, so appending the same mode twice
		/// sends it once. Returns this for chaining.
		/// </summary>
		public UnifiedRequest AppendRequest (params RequestMode[] requestIDs)
		{
			foreach (var requestID in requestIDs) {
				if (!this.requestIDs.Contains (requestID)) {
					this.requestIDs.Add (requestID);
				}
			}
			return this;
		}

		/// <summary>
		/// The first value given for a key wins; later calls with the same key are ignored instead
		/// of overwriting it.
		/// </summary>
		public UnifiedRequest AppendInputField (InputParam key, object value)
		{
			if (inputFields.FindIndex ((KeyValuePair<InputParam, object> obj) => {
				return obj.Key == key;
			}) < 0) {
				inputFields.Add (new KeyValuePair<InputParam, object> (key, value));
			}
			return this;
		}

		/// <summary>
		/// Handlers are combined, so each registered one runs once when the reply succeeds.
		/// </summary>
		public void OnComplete (voidOutput callback)
		{
			this.callback += callback;
		}

		/// <summary>
		/// The callback argument is added to those from OnComplete; a null argument adds nothing.
		/// </summary>
		public void Send (voidOutput callback = null)
		{
			time = Utils.Miliseconds;
			input = new Input ();
			this.callback += callback;

			// With no modes, only the callback passed to this call receives null; handlers added
			// through OnComplete are not run. The builder is then dropped without any network
			// call.
			if (requestIDs.Count == 0) {
				Utils.print ("UnifiedRequest Error : No request appended!");
				if (callback != null)
					callback (null);
				instance = null;
				return;
			}

			Data = new Output ();
			// Blocks UI input and marks Requesting until OnResponse runs.
			R.InputEnabled = false;
			Requesting = true;

			// Modes are written first, as numeric strings that the indexer parses back to ints,
			// and the input fields follow in the order they were appended.
			for (int i = 0; i < requestIDs.Count; i++)
				input [InputParam.Requests] = ((int)requestIDs [i]).ToString ();

			foreach (KeyValuePair<InputParam, object> kv in inputFields)
				input [kv.Key] = kv.Value;

			InnerRequest request = InnerRequest.New (input, OnResponse, OverrideSendMode, SendAsDev);
			request.options = Options;
			request.resetRetryCount ();
			request.start ();

			// Clears the shared builder so later Instance calls cannot change this batch. This
			// object lives on through the OnResponse delegate.
			instance = null;
		}

		/// <summary>
		/// Runs on both success and failure, so input is always re-enabled and the elapsed time is
		/// logged.
		/// </summary>
		void OnResponse (SagaRequest request)
		{
			Requesting = false;
			R.InputEnabled = true;
			Utils.printFormat ("<color='red'>Unified Request[{0}] Time[{1} ms]</color>", input.ModesAsString, Utils.Miliseconds - time);

			// Any status other than Received logs the status and reloads the first scene in the
			// build (index 0), and the callbacks are not run.
			if (request.status == SagaRequest.Status.Received) {

				Data = (request as InnerRequest).data;

				if (callback != null) {
					callback (Data);
				}
			} else {
				Utils.printFormat ("REQUEST {0} STATUS: {1}", request.GetType ().Name, request.status);
				UnityEngine.Application.LoadLevel (0);
			}
		}

		#endregion

		/***************************************************************************************
			
			REQUEST
			
		***************************************************************************************/

		#region REQUEST

		class InnerRequest : SagaRequest
		{
			Input input;
			bool overrideSendMode = false;
			bool sendAsDev = false;
			public Output data;

			public override string Title {
				get {
					return input.ModesAsString;
				}
			}

			/// <summary>
			/// Copies the input and the send flags, and registers finished as the delegate to call
			/// when the request completes.
			/// </summary>
			public static InnerRequest New (Input input, RequestFinishedDelegate finished, bool overrideSendMode, bool sendAsDev)
			{
				InnerRequest newService = new InnerRequest ();
				newService.overrideSendMode = overrideSendMode;
				newService.input = input;
				newService.sendAsDev = sendAsDev;
				newService.setFinishedDelegate (finished);

				return newService;
			}

			public override void send ()
			{
				JSONClass body = new JSONClass ();
				// Overwrites the debug flag set in the Input constructor just before
				// serialization. With overrideSendMode it comes from sendAsDev; otherwise it comes
				// from the build type.
				input.debug = overrideSendMode ? sendAsDev : UnityEngine.Debug.isDebugBuild;
				body.Add ("input", input.ToJSON);

				// The same flag picks which remote function receives the body {"input": ...}, so
				// debug and release sends go to different handlers.
				RunJavaCode (input.debug ? "requestUnityDev" : "requestUnityV1", body, this);
			}

			public override void receive ()
			{   
				// Fills data from the stored result; ProcessOnSuccess calls it only after result
				// has been set.
				data = deserializeCodeResult<Output> ();
			}

			public override void ProcessOnSuccess (object response)
			{
				// Only a request in the Sent state accepts a response, so a late or repeated
				// success after completion is ignored. Setting result, status, data and then
				// calling callFinished in that order means OnResponse always sees data filled.
				if (status == Status.Sent) {
					result = response;
					status = Status.Received;
					receive ();
					callFinished ();
				}
			}
		}

		#endregion
	}

	/// <summary>
	/// Groups the adventure and dungeon entry results under the keys adv and dng; it is returned as
	/// Output.EnterQuestInfo.
	/// </summary>
	[TypeConverter (typeof(JSONClassConverter<EnterQuestData>))]
	public class EnterQuestData : DbBase
	{
		public EnterQuestData ()
		{
		}

		[Db ("adv")]
		public RequestEnterAdventureInfo.RequestEnterAdventureInfoResult AdventureInfo { get; set; }

		[Db ("dng")]
		public RequestEnterDungeonInfo.RequestEnterDungeonInfoResult DungeonInfo { get; set; }
	}

	/// <summary>
	/// Table of per-encounter status updates, sent as the qInfo input.
	/// </summary>
	[TypeConverter (typeof(JSONTableConverter<EncUpdatedStatusList,EncUpdatedStatus>))]
	public class EncUpdatedStatusList : DbTable<EncUpdatedStatus>
	{
		public EncUpdatedStatusList ()
		{
		}
	}

	/// <summary>
	/// Pairs one encounter id with an integer status. The parameterless constructor gives an empty
	/// id and status 0.
	/// </summary>
	[TypeConverter (typeof(JSONClassConverter<EncUpdatedStatus>))]
	public class EncUpdatedStatus : DbBase
	{
		public EncUpdatedStatus ()
		{
			id = string.Empty;
			status = 0;
		}

		public EncUpdatedStatus (string id, int status)
		{
			this.id = id;
			this.status = status;
		}

		[Db ("id")]
		public string id { get; set; }

		[Db ("s")]
		public int status { get; set; }
	}
}

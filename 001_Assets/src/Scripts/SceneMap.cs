/*
 * Runs the world-map screen. Enter hooks every popup so that an open popup blocks camera
 * scrolling, restores the saved fog-of-war region and camera position, then sends one batched
 * map-info and unit-revive request. The reply goes to OnReceiveData, which trims the quest list,
 * builds quest buttons and starts a callback chain: an optional heal popup, FocusOnCompleteQuest,
 * FadeOutCompleteQuest, FocusOnNewRegion, then FocusOnNewQuest. Input stays locked through the
 * chain until ToogleInputEnabled(true), which also runs tutorial steps and first-time tooltips.
 * UserPrefs keys carry the camera position, open region, known quests and current and last quest
 * ids between visits.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ALTEVEL;
using Saga.Common;

public class SceneMap  : Chamber {

	/// <summary>
	/// Template cloned by ini_quests for each quest button beyond those already created; Enter
	/// points its camera at the scroll camera.
	/// </summary>
	public MapQuestButton questButtonSample;
	public AECameraScroll scrollCam;
	public MapMatrixFogOfWar matrixFogOfWar;
	public TMPro.TextMeshPro lb_teleport_break_desc;
	public Color c_dung_name;
	
	public Transform bt_quest_parent;

	public MapLastQuestPopup lastCampainPop;

	/// <summary>
	/// Instance pointer set in Awake and cleared in OnDestroy.
	/// </summary>
	public static SceneMap self;

	/// <summary>
	/// Number of popups currently shown while this scene is active; scrolling is off whenever it is
	/// above zero.
	/// </summary>
	private int popOpenCount;

	public RequestMapInfo.RequestMapInfoResult data { get; private set; }

	private List<MapQuestButton> bts_quests = new List<MapQuestButton>();

	/// <summary>
	/// IDs of quests missing from the saved known list, filled by ini_quests and read by
	/// FocusOnNewQuest to fade those buttons in.
	/// </summary>
	private List<string> unknownQ = new List<string>();

	/// <summary>
	/// Callback handed in by AETopMenu.RequestData, kept when the reply arrives and called once in
	/// OnReceiveData after the scene is set up.
	/// </summary>
	private ALTEVEL.voidEmpty finilize;

	/// <summary>
	/// Seconds used for camera moves and fades, and the unit for the staggered fade-in delays.
	/// </summary>
	private float animTime = 0.75f;

	private bool player_has_name;

	protected override void Awake(){
		base.Awake();
		Utils.print("Vector3 as String : "+ new Vector3(1.5f,21,-15));
		self = this;
	}
	protected override void OnDestroy(){
		base.OnDestroy();
		self = null;
	}
	protected override void Enter () {
		Console.WriteLine(" -------------------------->>>>>>>>>> System.Console.WriteLine : enter map");

		// Uses the saved open region, or "r00_00" when none has been stored yet.
		matrixFogOfWar.SetRegion(UserPrefs.HasKey(UserPrefsKey.key_map_open_region) ?
			UserPrefs.GetStringByKey(UserPrefsKey.key_map_open_region) : "r00_00");
		questButtonSample.cam = scrollCam.GetComponent<Camera>();

		// Input stays locked until the focus chain after the data reply turns it back on.
		ToogleInputEnabled(false);

		popOpenCount = 0;
		// The first popup shown turns scrolling off and the last one hidden turns it on again;
		// with two popups open the count is 2, so closing one leaves scrolling off.
		for(int i = 0; i < AEPopup.PopUpCount; i++)
		{
			AEPopup p = AEPopup.GetPopUpByIndex(i);
			p.OnWillShow += delegate {
				// Popups outlive this scene's active state, so the handlers do nothing while the
				// scene is inactive.
				if(!Active) return;
				if(popOpenCount == 0) scrollCam.scrollEnabled = false;
				popOpenCount++;
			};
			p.OnDidHide += delegate {
				if(!Active) return;
				popOpenCount--;
				if(popOpenCount == 0) scrollCam.scrollEnabled = true;
			};
		}

		// MapInfo and ReviveUnits are queued and sent as one request; the map is built only from
		// the combined reply.
		AETopMenu.self.RequestData((ALTEVEL.voidEmpty finilize)=>{
			ALTEVEL.UnifiedRequest.Instance.AppendRequest(ALTEVEL.RequestMode.MapInfo);
			ALTEVEL.UnifiedRequest.Instance.AppendRequest(ALTEVEL.RequestMode.ReviveUnits);
			ALTEVEL.UnifiedRequest.Instance.Send((ALTEVEL.UnifiedRequest.Output data)=>{
				this.finilize = finilize;
				if(UserPrefs.HasKey(UserPrefsKey.key_map_scrollcam_last_pos)){
					// Jumps the camera at once (duration 0) to the position saved on Exit, then
					// forces local z back to -80.
					scrollCam.MovePosition(Mathg.Vector3FromString(UserPrefs.GetStringByKey(UserPrefsKey.key_map_scrollcam_last_pos)), null, 0f);
					Vector3 fixVector = scrollCam.transform.localPosition;
					fixVector.z = -80.0f;
					scrollCam.transform.localPosition = fixVector;
				}
				OnReceiveData(ALTEVEL.UnifiedRequest.Data.MapInfo);
			});
		});

	}

	protected override void Exit(){
		base.Exit();
		// Stores a world-space point built from the camera's parent transform, which Enter passes
		// back to MovePosition.
		UserPrefs.SetStringWithKey(UserPrefsKey.key_map_scrollcam_last_pos,
			Mathg.Vector3ToString(scrollCam.transform.parent.TransformPoint(scrollCam.transform.localPosition)));
	}

	public void OnButtonClick(MapButton.Action action){
		switch(action)
		{
		case MapButton.Action.CloseQuestInfo:
			AEPopup.GetPopUpByID("quest_info").Hide();
			break;
		case MapButton.Action.City:
			Utils.LoadLevelAsync("City");
			break;
		case MapButton.Action.Inventory:
			Utils.LoadLevelAsync("Inventory");
			break;
		case MapButton.Action.Squad:
			Utils.LoadLevelAsync("Squad");
			break;
		case MapButton.Action.Waypoint:
			Utils.LoadLevelAsync("Dungeon");
			break;
		case MapButton.Action.GoQuest:
			// The handler is attached before Hide so the level loads only after the popup has
			// finished hiding; on_go_quest detaches itself.
			AEPopup.GetPopUpByID("quest_info").OnDidHide+=on_go_quest;
			AEPopup.GetPopUpByID("quest_info").Hide();
			break;
		case MapButton.Action.DungeonClose:
			AEPopup.GetPopUpByID("dungeon_info").Hide();
			break;
		case MapButton.Action.DungeonGo:
			AEPopup.GetPopUpByID("dungeon_info").OnDidHide+=on_go_dungeon;
			AEPopup.GetPopUpByID("dungeon_info").Hide();
			break;
		case MapButton.Action.TeleportBreakCancel:
			AEPopup.GetPopUpByID("teleport_break").Hide();
			break;
		case MapButton.Action.TeleportBreakOk:
			AEPopup.GetPopUpByID("teleport_break").Hide();
			// Leaves the teleported dungeon on the server. On success it clears the teleport keys
			// and replays DungeonGo, which now takes the no-teleport branch of on_go_dungeon.
			RequestLeaveQuest.New(PlayerInfo.sharedInstance.playerId, UserPrefs.GetStringByKey(UserPrefsKey.key_dungeon_teleported_id),
				delegate(SagaRequest request){
					if (request.status == SagaRequest.Status.Received) {
						UserPrefs.RemoveKey(UserPrefsKey.key_dungeon_teleported_id);
						UserPrefs.SetBoolWithKey(UserPrefsKey.key_dungeon_timer_ended, false);
						OnButtonClick(MapButton.Action.DungeonGo);	
					}
				}
			);
			break;
		case MapButton.Action.LastCampainDismiss:
			lastCampainPop.Hide();
			break;
		case MapButton.Action.GoLottery:
			Utils.LoadLevelAsync("Lottery");
			break;
		default:
			break;
		}
	}

	private void OnReceiveData(RequestMapInfo.RequestMapInfoResult data){
		this.data = data;
		// Keeps only the first Active quest active. Example: Active at indexes 2, 5 and 7: index 7
		// becomes Enabled, then 5, and the loop stops when the last Active index equals 2. With no
		// Active quest, both searches return -1 and the loop does not run.
		int firstIndex = data.Quests.FindIndex( obj => obj.Status == QuestStatus.Active );
		int lastIndex;
		while((lastIndex = data.Quests.FindLastIndex( obj => obj.Status == QuestStatus.Active )) != firstIndex)
			data.Quests[lastIndex].Status = QuestStatus.Enabled;

		matrixFogOfWar.SortRegionsBySkin(data.Regions);

		// Buttons are built before base.Enter and the top-menu callback run.
		ini_quests();
		base.Enter();
		finilize();

		// After 0.1 s, damaged units on a finished tutorial get the heal popup and the chain
		// resumes when it hides; otherwise focusing starts at once.
		TweenEngine.Instance.InvokeDelayed(()=>{
			if(ALTEVEL.UnifiedRequest.Data.Revive.SquadUnitsWereDamaged == true && TutorialManager.Instance.TutorialComplete){
				TemplePopupEffectApplied.self.Popup.OnDidHide += on_temple_effect_applied;
				HealOnMap();
			} else FocusOnCompleteQuest();
			return false;
		},0.1f);
	}

	/// <summary>
	/// Moves the tutorial on if it waits at this step, records the quest id as both started and
	/// current, and loads the adventure level.
	/// </summary>
	private void on_go_quest(){
		if(TutorialManager.Instance.CurrentStep == TutorialStep.State_03_008)
			TutorialManager.Instance.MoveNextStep();
		UserPrefs.SetStringWithKey(UserPrefsKey.key_started_quest_id, MapQuestInfoPopUp.self.quest.QuestID.ToString());
		UserPrefs.SetStringWithKey(UserPrefsKey.key_map_current_quest_id, MapQuestInfoPopUp.self.quest.QuestID.ToString());
		Utils.LoadLevelAsync("Adventures");
		AEPopup.GetPopUpByID("quest_info").OnDidHide-=on_go_quest;
	}

	/// <summary>
	/// Three outcomes: teleported into this same dungeon shows the teleport-back popup, teleported
	/// elsewhere asks to break that teleport, and no teleport starts the dungeon like a quest.
	/// </summary>
	private void on_go_dungeon(){

		if(UserPrefs.HasKey(UserPrefsKey.key_dungeon_teleported_id)){
			if(UserPrefs.GetStringByKey(UserPrefsKey.key_dungeon_teleported_id).Equals(MapDungeonInfoPopUp.self.QuestID.ToString())){
				TeleportBackPopup.self.Show();
			}else{
				Utils.printFormat("desc : {0} , color : {1} , name : {2}", LocalLang.findTextWithStringId("adv_pop_teleport_break_lb_desc"), Utils.ColorToHex(c_dung_name), LocalLang.findTextWithStringId(UserPrefs.GetStringByKey(UserPrefsKey.key_dungeon_teleported_tid)));
				// The description text is filled with the dungeon-name colour as hex and the
				// localized name of the dungeon the player is teleported into.
				lb_teleport_break_desc.text = Utils.ReplaceStrings(LocalLang.findTextWithStringId("adv_pop_teleport_break_lb_desc"), Utils.ColorToHex(c_dung_name), LocalLang.findTextWithStringId(UserPrefs.GetStringByKey(UserPrefsKey.key_dungeon_teleported_tid)));
				AEPopup.GetPopUpByID("teleport_break").Show();
			}
		}else{
			UserPrefs.SetStringWithKey(UserPrefsKey.key_started_quest_id, MapDungeonInfoPopUp.self.QuestID.ToString());
			UserPrefs.SetStringWithKey(UserPrefsKey.key_map_current_quest_id, MapDungeonInfoPopUp.self.QuestID.ToString());
			Utils.LoadLevelAsync("Adventures");
		}
		AEPopup.GetPopUpByID("dungeon_info").OnDidHide-=on_go_dungeon;
	}
	private void on_temple_effect_applied(){
		FocusOnCompleteQuest();
		TemplePopupEffectApplied.self.Popup.OnDidHide -= on_temple_effect_applied;
	}
	private void ini_quests(){
		// Buttons stay hidden until FocusOnCompleteQuest shows their parent.
		bt_quest_parent.gameObject.SetActive(false);

		// Only the first Completed quest is kept. Example: Completed quests at positions 1, 3 and
		// 4 leave 1 and remove 3 and 4.
		int complete_q_count = 0;
		var rem = new List<EncounterInfo>();
		foreach (var item in data.Quests) {
			if (item.Status == QuestStatus.Completed) {
				complete_q_count++;
				if (complete_q_count > 1) {
					rem.Add(item);
				}
			}
		}
		data.Quests.RemoveAll(obj => rem.Contains(obj));

		// Known quest ids are stored as one comma-separated string.
		var knownQ = new List<string>(UserPrefs.GetStringByKey(UserPrefsKey.key_last_known_quests).Split(','));
		var usedQ = new List<string>();
		
		for (var i = 0; i < data.Quests.Count; i++) {
			MapQuestButton qb = null;

			// Existing buttons are reused by index. New clones are stacked 0.1 units back per
			// index, so index 3 sits at z = -0.3.
			if(i < bts_quests.Count){
				qb = bts_quests[i];
				qb.gameObject.SetActive(true);
			}else{
				qb = Instantiate(questButtonSample) as MapQuestButton;
				qb.transform.parent = bt_quest_parent;
				qb.transform.localPosition = Vector3.back*i*.1f;
				qb.transform.name = "quest_"+i;
				qb.cam =scrollCam.GetComponent<Camera>();

				// Clears the current quest id when that quest is completed; this runs only for
				// buttons created on this call.
				if (data.Quests[i].Status == QuestStatus.Completed) {
					if (data.Quests[i].QuestID.ToString().Equals(
						    UserPrefs.GetStringByKey(UserPrefsKey.key_map_current_quest_id)
					    )) {
						UserPrefs.RemoveKey(UserPrefsKey.key_map_current_quest_id);
						Utils.print("key_map_current_quest_id was deleted because it was completed : "+ data.Quests[i].QuestID.ToString());
					}
				}

				bts_quests.Add(qb);
			}

			usedQ.Add(data.Quests[i].QuestID.ToString());
			// Unseen quests are forced Active and queued for the fade-in.
			if (!knownQ.Contains(data.Quests[i].QuestID.ToString())) {
				data.Quests[i].Status = QuestStatus.Active;
				unknownQ.Add(data.Quests[i].QuestID.ToString());
			}

			qb.Quest = data.Quests[i];
		}
		// The known list is replaced by exactly the quests shown now.
		UserPrefs.SetStringWithKey(UserPrefsKey.key_last_known_quests, string.Join(",", usedQ.ToArray()));

		// Spare buttons from an earlier, longer list are hidden.
		if(bts_quests.Count > data.Quests.Count)
			for(int i = data.Quests.Count; i < bts_quests.Count; i++){
				bts_quests[i].gameObject.SetActive(false);
			}

		// During the tutorial the fog shows the first region's skin.
		if(!TutorialManager.Instance.TutorialComplete){
			matrixFogOfWar.SetRegion(data.Regions[0].skin);
		}
	}
	/// <summary>
	/// With no completed quest, or one already animated on an earlier visit, it restores the region
	/// and goes on to FocusOnNewRegion. Otherwise it records that quest as the last one and fades
	/// it out after the region is set. The third branch falls back to FocusOnNewRegion when there
	/// are no regions.
	/// </summary>
	private void FocusOnCompleteQuest(){
		ToogleInputEnabled(false);
		bt_quest_parent.gameObject.SetActive(true);
		MapQuestButton bt_complete = MapQuestButton.items.Find(obj => obj.Quest.Status == QuestStatus.Completed);
		if (bt_complete == null) {
			Utils.print ("----------->>>> FocusOnCompleteQuest : no complete quest ");
			if(UserPrefs.HasKey(UserPrefsKey.key_map_open_region)){
				Utils.print ("----------->>>> FocusOnCompleteQuest : set known region ");
				matrixFogOfWar.SetRegion(UserPrefs.GetStringByKey(UserPrefsKey.key_map_open_region), FocusOnNewRegion);
			}else if(data.Regions.Count != 0){
				Utils.print ("----------->>>> FocusOnCompleteQuest : set first region, no known region ");
				matrixFogOfWar.SetRegion(data.Regions[0].skin, FocusOnNewRegion);
			}else FocusOnNewRegion();
		} else if(UserPrefs.HasKey(UserPrefsKey.key_map_last_quest_id) &&
			UserPrefs.GetStringByKey(UserPrefsKey.key_map_last_quest_id).Equals(bt_complete.Quest.QuestID)){
			// Already animated before, so it is hidden instantly without the camera move.
			Utils.print ("----------->>>> FocusOnCompleteQuest : has last quest id and it's current, hide it instaintly ");
			bt_complete.Fade(false,0.0f);
			bt_complete.autoFade = false;
			if(UserPrefs.HasKey(UserPrefsKey.key_map_open_region)){
				matrixFogOfWar.SetRegion(UserPrefs.GetStringByKey(UserPrefsKey.key_map_open_region), FocusOnNewRegion);
			}else if(data.Regions.Count != 0){
				matrixFogOfWar.SetRegion(data.Regions[0].skin, FocusOnNewRegion);
			}else FocusOnNewRegion();
		}else{
			Utils.print ("----------->>>> FocusOnCompleteQuest : animate just completed quest ");
			UserPrefs.SetStringWithKey(UserPrefsKey.key_map_last_quest_id, bt_complete.Quest.QuestID);
			if(UserPrefs.HasKey(UserPrefsKey.key_map_open_region)){
				matrixFogOfWar.SetRegion(UserPrefs.GetStringByKey(UserPrefsKey.key_map_open_region), FadeOutCompleteQuest);
			}else if(data.Regions.Count != 0){
				matrixFogOfWar.SetRegion(data.Regions[0].skin, FadeOutCompleteQuest);
			}else FocusOnNewRegion();
		}
	}

	/// <summary>
	/// Pans to the completed button, fades it out over animTime, and after another animTime
	/// continues to FocusOnNewRegion.
	/// </summary>
	private void FadeOutCompleteQuest(){
		Utils.print ("----------->>>> FadeOutCompleteQuest");
		MapQuestButton bt = MapQuestButton.items.Find(obj => obj.Quest.Status == QuestStatus.Completed);
		scrollCam.MovePosition(bt.CenterPosition, delegate {
			bt.Fade(false, animTime);
			bt.autoFade = false;
			TweenEngine.Instance.InvokeDelayed( ()=>{
				FocusOnNewRegion();
				return false;
			} , animTime);
		}, animTime);
	}

	/// <summary>
	/// The newest region is the last entry of Regions. The camera pans there only when a saved
	/// region exists and differs from it. Region X and Y are scaled by posAmplifier with Y negated,
	/// then turned into world space through the camera's parent. The saved region is updated right
	/// away, before the pan's callback runs.
	/// </summary>
	private void FocusOnNewRegion(){
		Utils.print ("----------->>>> FocusOnNewRegion!");
		int rCount = data.Regions.Count;
		if (rCount!= 0 && UserPrefs.HasKey(UserPrefsKey.key_map_open_region) &&
			UserPrefs.GetStringByKey (UserPrefsKey.key_map_open_region) != data.Regions [rCount - 1].skin) {
			Utils.print ("----------->>>> FocusOnNewRegion : show new region, skin " + data.Regions [rCount - 1].skin);
			Vector3 regionPos = new Vector3 (data.Regions [rCount - 1].X * MapQuestButton.posAmplifier,
				data.Regions [rCount - 1].Y * -MapQuestButton.posAmplifier, 0.0f);
			scrollCam.MovePosition (scrollCam.transform.parent.TransformPoint (regionPos), delegate {
				matrixFogOfWar.SetRegion (data.Regions [rCount - 1].skin, FocusOnNewQuest);
			}, animTime);
		} else {
			Utils.print ("----------->>>> FocusOnNewRegion : no new region go to new quest");
			FocusOnNewQuest();
		}
		if (rCount != 0) {
			UserPrefs.SetStringWithKey (UserPrefsKey.key_map_open_region, data.Regions [rCount - 1].skin);
		}
	}

	private void FocusOnNewQuest(){
		string currentQuestID = UserPrefs.HasKey(UserPrefsKey.key_map_current_quest_id) ?
			UserPrefs.GetStringByKey(UserPrefsKey.key_map_current_quest_id) : null;
		Utils.print("FocusOnNewQuest : "+currentQuestID);

		if(currentQuestID == null){
			Utils.print("Fade in new quests! :  unknownQ.Count: "+unknownQ.Count);
			if (unknownQ.Count != 0) {
				// A single unseen quest becomes the current quest directly.
				if (unknownQ.Count == 1) {
					UserPrefs.SetStringWithKey(UserPrefsKey.key_map_current_quest_id, unknownQ[0]);
				} else if(unknownQ.Count > 1) {
					// Scanning from the end, the first Elite quest not already last is swapped
					// into last place so it fades in last and becomes current. Example: [A(Elite),
					// B, C] becomes [C, B, A].
					for (int i = unknownQ.Count - 1; i >= 0; i--) {
						if (bts_quests.Find(obj => obj.Quest.QuestID.ToString().Equals(unknownQ[i])).
							Quest.Type == QuestType.Elite && i != unknownQ.Count-1) {
							string s = unknownQ [i];
							unknownQ [i] = unknownQ [unknownQ.Count - 1];
							unknownQ [unknownQ.Count - 1] = s;
							break;
						}
					}
				}

				// Fade-ins are staggered by animTime*2*i seconds, so 0, 1.5 and 3.0 s with
				// animTime 0.75. Only the last one re-enables input, and its id becomes the
				// current quest.
				for (int i = 0; i < unknownQ.Count; i++) {
					MapQuestButton mqbt = MapQuestButton.items.Find (obj => obj.Quest.QuestID.ToString ().Equals (unknownQ [i]));
					bool lastQ = i == (unknownQ.Count - 1);

					// Copies of the loop values are taken for the nested callbacks.
					TweenEngine.Instance.InvokeDelayed (() => {
						MapQuestButton bt = mqbt;
						bool lastAnim = lastQ;
						scrollCam.MovePosition (bt.CenterPosition, delegate {
							bt.Fade (true, animTime);
							TweenEngine.Instance.InvokeDelayed (() => {
								if (lastAnim)
									ToogleInputEnabled (true);
								bt.autoFade = true;
								return false;
							}, animTime);

						}, animTime);
						return false;
					}, animTime * i * 2.0f);
					if (lastQ)
						UserPrefs.SetStringWithKey (UserPrefsKey.key_map_current_quest_id, mqbt.Quest.QuestID.ToString());
				}
			} else {
				Utils.print ("No new quests!");
				ToogleInputEnabled (true);
			}
		}else{
			// A known current quest gets a camera pan and a 1.1x ping-pong scale pulse over 0.2 s
			// before input returns.
			MapQuestButton mqbt = MapQuestButton.items.Find(obj => obj.Quest.QuestID.ToString().Equals(currentQuestID));
			if(mqbt != null){
				Utils.print("----------->>>> FocusOnNewQuest: move to quest you try to complete but failed or exited it! current quest name : "+LocalLang.findTextWithStringId(mqbt.Quest.Name));
				scrollCam.MovePosition(mqbt.CenterPosition, delegate {
					Tween.Create(mqbt.transform, TweenParam.Scale, 0.2f).RangeEnd(mqbt.transform.localScale*1.1f).LerpMode(TweenMode.Smooth).WrapMode(TweenWrapMode.PingPongOnce).Start();
					ToogleInputEnabled(true);
				}, animTime);
			}else{
				Utils.print("----------->>>> FocusOnNewQuest: failed or exited quest was not found");
				ToogleInputEnabled(true);	
			}
		}
	}

	/// <summary>
	/// Each tooltip type is shown at most once: its flag is set before the camera moves to the
	/// first active matching button, and the tooltip is offset by (0, 1.25, -2) from it.
	/// </summary>
	private void showQuestTooltips(){
		if(!UserPrefs.GetBoolWithKey(UserPrefsKey.key_tooltip_dungeon)){
			MapQuestButton mqbt = MapQuestButton.items.Find(obj => obj.gameObject.activeInHierarchy && obj.Quest.Topology == QuestTopology.Dungeon);
			if(mqbt != null){
				UserPrefs.SetBoolWithKey(UserPrefsKey.key_tooltip_dungeon, true);
				scrollCam.MovePosition(mqbt.transform.position, delegate {
					TutorialBehaviour.self.ShowDungeonToolTip(mqbt.transform.position+new Vector3(0,1.25f,-2));
				});
			}
		}
		if(!UserPrefs.GetBoolWithKey(UserPrefsKey.key_tooltip_quest_easy)){
			MapQuestButton mqbt = MapQuestButton.items.Find(obj =>
				obj.gameObject.activeInHierarchy && obj.Quest.Topology == QuestTopology.Quest && 
				obj.Quest.Difficulty == QuestDifficulty.Easy);
			if(mqbt != null){
				UserPrefs.SetBoolWithKey(UserPrefsKey.key_tooltip_quest_easy, true);
				scrollCam.MovePosition(mqbt.transform.position, delegate {
					TutorialBehaviour.self.ShowQuestEasyToolTip(mqbt.transform.position+new Vector3(0,1.25f,-2));
				});
			}
		}
		if(!UserPrefs.GetBoolWithKey(UserPrefsKey.key_tooltip_quest_medium)){
			MapQuestButton mqbt = MapQuestButton.items.Find(obj =>
				obj.gameObject.activeInHierarchy && obj.Quest.Topology == QuestTopology.Quest && 
				obj.Quest.Difficulty == QuestDifficulty.Medium);
			if(mqbt != null){
				UserPrefs.SetBoolWithKey(UserPrefsKey.key_tooltip_quest_medium, true);
				scrollCam.MovePosition(mqbt.transform.position, delegate {
					TutorialBehaviour.self.ShowQuestMediumToolTip(mqbt.transform.position+new Vector3(0,1.25f,-2));
				});
			}
		}
		if(!UserPrefs.GetBoolWithKey(UserPrefsKey.key_tooltip_quest_hard)){
			MapQuestButton mqbt = MapQuestButton.items.Find(obj =>
				obj.gameObject.activeInHierarchy && obj.Quest.Topology == QuestTopology.Quest &&
				obj.Quest.Difficulty == QuestDifficulty.Hard);
			if(mqbt != null){
				UserPrefs.SetBoolWithKey(UserPrefsKey.key_tooltip_quest_hard, true);
				scrollCam.MovePosition(mqbt.transform.position,delegate {
					TutorialBehaviour.self.ShowQuestHardToolTip(mqbt.transform.position+new Vector3(0,1.25f,-2));
				});
			}
		}
	}

	/// <summary>
	/// Sets scrolling and R.InputEnabled together. Enabling also runs the pending tutorial step,
	/// except after the tutorial or at State_07_033, and then showQuestTooltips.
	/// </summary>
	private void ToogleInputEnabled (bool _enabled) {
		scrollCam.scrollEnabled = _enabled;
		R.InputEnabled = _enabled;
		if(_enabled){
			if(!TutorialManager.Instance.TutorialComplete && TutorialManager.Instance.CurrentStep != TutorialStep.State_07_033){
				TutorialBehaviour.self.PerformTutorialStep(TutorialManager.Instance.CurrentStep);
			}
			showQuestTooltips();
		}
	}

	/// <summary>
	/// Shows the temple heal popup with localized texts; when it hides, the handler attached in
	/// OnReceiveData continues to FocusOnCompleteQuest.
	/// </summary>
	public void HealOnMap(){
		TemplePopupEffectApplied.self.Show(LocalLang.findTextWithStringId( "txt_heal_done_top_nam" ),
			LocalLang.findTextWithStringId( "txt_heal_done_nam" ),LocalLang.findTextWithStringId( "txt_heal_done_desc" ),
			"a163");
	}
}

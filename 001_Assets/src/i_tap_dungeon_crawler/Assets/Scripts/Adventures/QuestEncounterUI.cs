/*
 * Drives one tappable map cell that shows a DungeonQuest encounter: SetQuest draws its floor tile,
 * cover and icon and caches any stored explore result. A tap goes to OnClick, which checks the
 * cell's status. For a chest it first waits for the opening animation, then calls doRequest. If no
 * result is cached, doRequest sends an Explore request and the response leads into the PVE battle
 * scene. If a result is cached, doRequest calls confirm, which shows the chest loot or applies the
 * trap debuff. SetQuest must run before any click, and every instance sits in the static items
 * list from Awake until OnDestroy.
 */
using Saga.Common;
using System.Collections.Generic;

public class QuestEncounterUI : ALTEVEL.Button 
{
	/// <summary>
	/// Pools of floor sprite names: SetQuest uses row 0 outside dungeons and row 1 inside them.
	/// </summary>
	private static readonly string[][] tileNames = new string[][]
	{
		new string[]{"a009", "a020", "a021", "a022", "a023", "a024", "a027"},
		new string[]{"a028", "a029", "a030", "a031", "a032", "a033", "a034", "a035"}
	};

	/// <summary>
	/// Holds every instance between Awake and OnDestroy, so destroyed cells drop out.
	/// </summary>
	public static List<QuestEncounterUI> items = new List<QuestEncounterUI>();

	private Saga.Database.Entities.DungeonQuest encounter; public Saga.Database.Entities.DungeonQuest Encounter{ get{return encounter; }}

	public tk2dSpriteAnimator icon;
	public QuestEncounterCoverButton bt_cover;
	public tk2dSpriteCollectionData completeEncAtlas;
	
	public tk2dBaseSprite glow;
	public UnityEngine.ParticleSystem ps_open_chest_sample;
	public UnityEngine.ParticleSystem ps_trap_smoke_sample;

	private UnityEngine.ParticleSystem ps_trap_smoke;

	/// <summary>
	/// Explore outcome looked up in SetQuest; doRequest sends a server request when this is null
	/// and confirms locally when it is set.
	/// </summary>
	private RequestExploreDungeonQuestConfirm.RequestExploreDungeonQuestConfirmResult result;
	private bool autoclick;

	protected override void Awake()
	{
		base.Awake();

		items.Add(this);
		bt_cover.encUI = this;
		// The icon renderer and the glow both start hidden.
		icon.GetComponent<UnityEngine.Renderer>().enabled = false;
		glow.gameObject.SetActive(false);
	}

	protected override void Start()
	{
		base.Start();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		items.Remove(this);
	}

	protected override void OnClick()
	{
		base.OnClick();
		// Marks this cover as current before any branch, including the early returns below.
		QuestEncounterCoverButton.current = bt_cover;

		ALTEVEL.Utils.print("  --->>> isDungeon : "+SceneAdventures.self.isDungeon+" , isMandatory : "+Encounter.isMandatory+" , complete : "+(Encounter.status == QuestStatus.CellClaimed)+" ,type : "+Encounter.EncounterType +" ,status : "+Encounter.status);

		

		// An unclaimed special encounter can't be entered while the squad is dead; the defeat
		// popup shows instead.
		if(encounter.EncounterType == EncounterType.Special && encounter.status != QuestStatus.CellClaimed && !SceneAdventures.self.IsSquadAlive)
		{
			AEPopup.GetPopUpByID("defeat").Show();
			return;
		}

		// Only KeyReceived or CellOpened cells go on to exploring; any other status returns here.
		if(!(encounter.status == QuestStatus.KeyReceived || encounter.status == QuestStatus.CellOpened))
		{
			// The one exception: tapping a claimed mandatory cell on a dungeon floor that isn't
			// the last one offers a descent.
			if(SceneAdventures.self.isDungeon && !SceneAdventures.self.LastFloor && Encounter.isMandatory && Encounter.status == QuestStatus.CellClaimed)
			{				
				// A cleared floor descends at once; otherwise the descend popup shows the key
				// icon.
				if(SceneAdventures.self.FloorCleared)
				{				
					SceneAdventures.self.ButtonClick(AdventuresButton.Action.Descend);			
				}
				else
				{
					ALTEVEL.Utils.SetSplitSprite(SceneAdventures.self.icon_key_descend, SceneAdventures.self.GetReceiveKeyIcon());
					AEPopup.GetPopUpByID("descend").Show();
				}
			}

			return;
		}

		if(encounter.EncounterType == EncounterType.Chest)
		{
			// Input is locked during the opening animation only when the cached loot holds at
			// least one non-currency item.
			if(HasNoneCurrencyInChest(result.items)) R.InputEnabled = false;
			icon.Play("enc_open_loot");
			AESoundManager.Instance.PlaySFX("tile_chest_open", false, 0f);

			// Polls every 0.04 s: returning true keeps polling while the animation plays; once it
			// stops, input is restored, doRequest runs and false ends the polling.
			ALTEVEL.TweenEngine.Instance.InvokeDelayed(()=>
			{
				if(icon.Playing)
				{
					return true;
				}
				else
				{
					R.InputEnabled = true;
					doRequest();
					return false;
				}
			}, 0.0f, 0.04f);
		}
		else doRequest();
	}

	void doRequest()
	{
		if(result == null)
		{
			ALTEVEL.Utils.print(" ---->Explore QUEST Confirm : pid: "+PlayerInfo.sharedInstance.playerId +" , questId: "+SceneAdventures.self.QuestID+" , floor: "+SceneAdventures.self.CurrentFloor+" , encID: "+encounter.Id);
	
			int itemsCount = ALTEVEL.Utils.InventoryItemsCount(SceneAdventures.self.inventory.items, SceneAdventures.self.party.units);
			ALTEVEL.Utils.printFormat("InventoryItems : {0}/{1}", itemsCount, SceneAdventures.self.inventory.InventorySize);

			// The check is strictly greater: at 30/30 the request still goes out, at 31/30 the
			// inv_full popup shows.
			if(itemsCount > SceneAdventures.self.inventory.InventorySize)
			{
				SceneAdventures.self.lb_inv_count_max.text = itemsCount + "/" + SceneAdventures.self.inventory.InventorySize;
				AEPopup.GetPopUpByID("inv_full").Show();
			}
			else
			{
				ALTEVEL.UnifiedRequest request = ALTEVEL.UnifiedRequest.Instance;
				request.AppendRequest(ALTEVEL.RequestMode.Explore);

				request.AppendInputField(ALTEVEL.InputParam.PlayerID, PlayerInfo.sharedInstance.playerId.ToString());
				request.AppendInputField(ALTEVEL.InputParam.QuestID, SceneAdventures.self.QuestID);
				request.AppendInputField(ALTEVEL.InputParam.EncounterID, encounter.Id.ToString());
				
				// Quest progress and unit state are saved before the request is sent, not in its
				// callback.
				SceneAdventures.self.UpdateQuestProgress(true);
				SceneAdventures.self.SaveUnitsState();

				ALTEVEL.UnifiedRequest.Instance.Send((ALTEVEL.UnifiedRequest.Output data)=>
				{
					// On response the cell becomes CellOpened and the battle info is filled from
					// local state before the PVE scene loads.
					encounter.status = QuestStatus.CellOpened;
					
					var battleInfo = data.Explore.battleInfo;
					battleInfo.bossKilled = SceneAdventures.self.QuestComplete;

					// Items with a count of zero are dropped before the list is handed to the
					// battle.
					SceneAdventures.self.inventory.items.RemoveAll(obj=>obj.itemCount == 0);

					battleInfo.PlayerItems = SceneAdventures.self.inventory.items;
					battleInfo.PlayerUnits = SceneAdventures.self.party.units;
					battleInfo.PersistentPlayerActions = SceneAdventures.self.party.Actions;

					go_battle(battleInfo);
				});
			}
		}
		else
		{
			// A cached result means the outcome is applied locally with no request.
			confirm();
		}
	}

	void confirm()
	{
		switch(encounter.EncounterType)
		{
			case EncounterType.Chest :
				// The chest is claimed and its icon switched to the completed sprite before
				// polling begins.
				SceneAdventures.self.needInventoryCheck = true;
				encounter.status = QuestStatus.CellClaimed;
				RefreshIconSprite();

				ALTEVEL.TweenEngine.Instance.InvokeDelayed(()=>
				{
					if(icon.Playing) return true;
					else
					{					
						R.InputEnabled = false;

						// With currency in the loot, a particle burst plays on the icon and the
						// content shows after 1.8 times its duration. Without currency, the
						// content shows immediately.
						if(HasCurrencyInChest(result.items))
						{
							UnityEngine.ParticleSystem ps = UnityEngine.Object.Instantiate(ps_open_chest_sample) as UnityEngine.ParticleSystem;
							ps.transform.parent = icon.transform;
							ps.transform.localPosition = new UnityEngine.Vector3(0, 0.7f, -0.25f);
							ps.Play();
							AESoundManager.Instance.PlaySFX("dungeon_open", false, 0f);

							ALTEVEL.TweenEngine.Instance.InvokeDelayed(()=>
							{			
								R.InputEnabled = true;
								SceneAdventures.self.ShowChestContent(result.items, trans.position);
								return false;
							}, 
							ps.duration * 1.8f);
						}
						else
						{
							R.InputEnabled = true;
							SceneAdventures.self.ShowChestContent(result.items, trans.position);
						}

						return false;
					}
				}, 
				0.0f, 0.04f);

			break;

			case EncounterType.Trap :
				encounter.status = QuestStatus.CellClaimed;
				RefreshIconSprite();

				// A trap-immune player gets the claimed cell and nothing else.
				if(AETopMenu.self.Info.trapImmune)
				{

				}
				else
				{				
					R.InputEnabled = true;
					SceneAdventures.self.trapApplied = true;
					
					BattleSlotBase targetSlot = null;
					SkillInfo trap = result.debuff;
				
					if(trap != null)
					{				
						GoogleAnaliticsComponent.Instance.LogEvent("trap", trap.SkillID, string.Empty, 0);
						SceneAdventures.self.UpdateSquadUI();

						// The first affected slot is refreshed and becomes the popup target; with
						// no trap or no slots the popup gets a null target.
						BattleSlots playerSlots = SceneAdventures.self.bsc.applyTrap(trap);

						if(playerSlots != null && playerSlots.Count > 0)
						{
							AdventureSquadUnit.FindByUnitID(playerSlots[0].Entity.UnitID).RefreshUI();
							targetSlot = playerSlots[0];
						}
					}

					AdventureTrapPopUp.self.Show(targetSlot, trap);
				}
			break;

			case EncounterType.Special :
			break;
		}
	}

	/// <summary>
	/// Leaves the map, then loads the PVE scene asynchronously with the battle info.
	/// </summary>
	void go_battle (BattleInfo battleInfo)
	{
		Chamber.ExitMap();
		SceneManager.sharedManager.changeSceneAsync(SceneIDs.PVE,  battleInfo);
	}

	void OnTrapApplied()
	{

	}

	/// <summary>
	/// True as soon as any item is currency; false for an empty list.
	/// </summary>
	bool HasCurrencyInChest(InventoryItemInfoList items)
	{
		for(int i = 0 ; i < items.Count ; i++)
		{
			if(items[i].itemType.Equals(RewardItemType.Currency))
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// True if any item is not currency; false for an empty list. A mixed chest makes both this and
	/// HasCurrencyInChest true.
	/// </summary>
	bool HasNoneCurrencyInChest(InventoryItemInfoList items)
	{
		for(int i = 0 ; i < items.Count ; i++)
		{
			if(!items[i].itemType.Equals(RewardItemType.Currency))
			{
				return true;
			}
		}

		return false;
	}
	
	/// <summary>
	/// The flag is cleared as soon as OnClick returns, so delayed callbacks started by that click
	/// see it false.
	/// </summary>
	public void Autoclick()
	{
		autoclick = true;
		OnClick();
		autoclick = false;
	}

	public void SetQuest(Saga.Database.Entities.DungeonQuest encounter)
	{
		this.encounter = encounter;

		if(encounter.EncounterType == EncounterType.Chest)
		{
			glow.SetSprite("a001");
		}
		else if(encounter.EncounterType == EncounterType.Special)
		{
			glow.SetSprite(encounter.isMandatory ? "a002" : "a000");
		}

		int tileIndex = SceneAdventures.self.isDungeon ? 1 : 0;

		// Index is ((X+1)*(Y+1) + current minute) mod row length; for example dungeon X=2, Y=3 at
		// minute 5 gives 3*4+5=17, and 17 mod 8 = 1.
		SetDefaultSpriteName(tileNames[tileIndex][((encounter.X + 1) * (encounter.Y + 1) + System.DateTime.Now.Minute) % tileNames[tileIndex].Length]);

		// Each cell is flipped horizontally at random.
		rend2.FlipX = UnityEngine.Random.value > 0.5f;

		// Dungeons take cover icons from the 5x5 layout, other maps from the 4x5 layout.
		EncounterIcon.Encounter icon = SceneAdventures.self.isDungeon ?	R.encIcons.Get5x5Icon(encounter.X,encounter.Y) : R.encIcons.Get4x5Icon(encounter.X,encounter.Y);
		
		bt_cover.SetDefaultSpriteName(icon.icon);
		bt_cover.SetDisabledSpriteName(icon.icon);
		bt_cover.GetComponent<tk2dSprite>().FlipX = icon.flipped;
		bt_cover.InitAfterParent();

		// May be null, which later makes doRequest send an explore request.
		result = SceneAdventures.self.FindExploreByDungeonQuestID(encounter.Id);

		RefreshIconSprite();
	}

	public void RefreshIconSprite()
	{
		switch(encounter.EncounterType)
		{
			case EncounterType.Wall :
				icon.GetComponent<UnityEngine.Renderer>().enabled = false;
			break;
			
			case EncounterType.Chest :
				if(encounter.status == QuestStatus.CellClaimed)
				{
					icon.Sprite.SetSprite(completeEncAtlas, completeEncAtlas.GetSpriteIdByName("complete_chest"));
				}
				else icon.Play("enc_loot");
			break;

			case EncounterType.Trap :
				if(encounter.status == QuestStatus.CellClaimed)
				{
					icon.Sprite.SetSprite(completeEncAtlas, completeEncAtlas.GetSpriteIdByName("complete_trap"));

					// The smoke effect is created once per cell and replayed on later refreshes.
					if(ps_trap_smoke == null)
					{
						ps_trap_smoke = UnityEngine.Object.Instantiate(ps_trap_smoke_sample) as UnityEngine.ParticleSystem;
						ps_trap_smoke.transform.parent = icon.transform;
						ps_trap_smoke.transform.localPosition = new UnityEngine.Vector3(0, -0.07f, -0.5f);
					}

					ps_trap_smoke.Play();
				}
				else icon.Play("enc_trap");
			break;

			case EncounterType.Special :
				if(encounter.status == QuestStatus.CellClaimed)
				{
					icon.Sprite.SetSprite(completeEncAtlas, completeEncAtlas.GetSpriteIdByName(encounter.isMandatory ? "complete_boss" : "complete_monster"));						
				}
				else icon.Play(encounter.isMandatory ? "enc_boss" : "enc_monster");
			break;
		}
	}

	public void ApplyCoverState()
	{
		// Any status other than Avaible sets the cover to Discovered; this method never sets it
		// back.
		if(encounter.status != QuestStatus.Avaible)
		{
			bt_cover.State = QuestEncounterCoverButton.Status.Discovered;
		}
	}
}

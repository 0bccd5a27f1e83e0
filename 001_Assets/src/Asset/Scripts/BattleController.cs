/*
 * Runs one scene-wide battle: it spawns slot objects from prefabs under fixed parent transforms,
 * fills them from the BattleInfo given to setBattleInfo, and blanks any slot without a unit. All
 * slots of both sides live in the flat Units list, where GetUnit looks them up by relation and
 * slot. Each add, remove, swap, selection and turn change is announced through
 * BattleHandler.Instance, so other components react to events instead of polling. Selection holds
 * a caster slot or an inventory item, and selecting either first clears both. Effect trails are
 * fetched by fraction from named prefab managers and deactivated after a timed delay.
 */
using UnityEngine;
using System.Collections.Generic;

using Saga.Common;
using Saga.Database;

#pragma warning disable 0618

public class BattleController : MonoBehaviour
{
	/// <summary>
	/// Assigned in Awake and cleared in OnDestroy, so the static accessors return null outside that
	/// lifetime.
	/// </summary>
	public static BattleController Instance { get; set; }
	
	public static BattleInfo CurrentBattleInfo
	{
		get
		{
			if (Instance != null)
			{
				return Instance.battle;
			}
			return null;
		}
	}
	
	/// <summary>
	/// Source data for every Initialize method, which each log an error and return false while it
	/// is null.
	/// </summary>
	public BattleInfo battle;
	/// <summary>
	/// This field, battleScene and packSelector are filled by setBattleInfo; packSelector stays
	/// unset unless a child named "pack" exists and Mode is Combat, yet playMusic and stopMusic
	/// dereference it.
	/// </summary>
	[HideInInspector]public SpriteManager spriteManager;
	[HideInInspector]public BattleScene battleScene;
	[HideInInspector]public BattlePackSelector packSelector;
	public BattlePanel battlePanel;
	
	public BattleMode Mode = BattleMode.Combat;
	/// <summary>
	/// One flat list for friendly, hostile and monster slots; SetUnit removes any occupant first,
	/// so each relation and slot pair maps to at most one entry.
	/// </summary>
	public List<BattleSlotBase> Units = new List<BattleSlotBase>();
	public Relation Turn = Relation.Friendly;
	public int currentWave = 0;
	
	/// <summary>
	/// Seconds a PvP turn may last; with 100, the timeout event fires on the first frame after 100
	/// unpaused seconds have accumulated.
	/// </summary>
	public float timeMaxPerTurn = 100.0f;
	[HideInInspector]public float timeSinceTurnChanged = 0.0f;
	
	public GameObject slotPrefab;
	public GameObject slotMonster;
	/// <summary>
	/// Parent transforms indexed through slotToIndex: unit arrays serve indices 0 to 3, monster
	/// arrays 0 to 4, and the second monster array replaces the first when a skin asks for its
	/// alternative position set.
	/// </summary>
	public GameObject[] friendlyUnitsSlots;
	public GameObject[] hostileUnitsSlots;
	public GameObject[] hostileMonstersSlots;
	public GameObject[] hostileMonstersSlots2;
	
	// DEPRECATED
	public DbPrefabs trails;
	
	
	[HideInInspector]public int editorOnlyTabIndex = 0;
	/// <summary>
	/// Backing store for SelectedSlot, which reads the BattleSlotBase component from this object.
	/// </summary>
	public GameObject SelectedObject = null;
	
	public Color enemySelected			= new Color(1.0f, 0.5f, 1.0f, 0.5f);
	public Color enemyDeselected		= new Color(1.0f, 1.0f, 1.0f, 0.5f);
	public Color enemyBuff				= new Color(0.0f, 1.0f, 0.0f, 0.5f);
	public Color enemyDebuff			= new Color(0.0f, 1.0f, 0.5f, 0.5f);
	public Color enemyAttack			= new Color(1.0f, 0.0f, 0.0f, 0.5f);
	public Color enemyDead				= new Color(0.0f, 1.0f, 0.0f, 0.5f);
	
	public Color unitSelected			= new Color(1.0f, 0.5f, 1.0f, 0.5f);
	public Color unitDeselected			= new Color(1.0f, 1.0f, 1.0f, 0.0f);
	public Color unitBuff				= new Color(0.0f, 1.0f, 0.0f, 0.5f);
	public Color unitDebuff				= new Color(0.0f, 1.0f, 0.5f, 0.5f);
	public Color unitAttack				= new Color(1.0f, 0.0f, 0.0f, 0.5f);
	public Color unitDead				= new Color(0.0f, 1.0f, 0.0f, 0.5f);
	
	private InventoryItemInfo _SelectedItem;
	public InventoryItemInfo SelectedItem
	{
		get
		{
			return _SelectedItem;
		}
		set
		{
			_SelectedItem = value;
		}
	}
	
	public float timeForAnimationMoveBack = 0.125f;
	/// <summary>
	/// Starts true, so the turn timer in Update stays idle until something clears this flag.
	/// </summary>
	[HideInInspector]public bool isGamePaused = true;
	
	
	public BattleSlotBase SelectedSlot
	{
		get
		{
			return (SelectedObject != null) ? SelectedObject.GetComponent<BattleSlotBase>() : null;
		}
		set
		{
			SelectedObject = (value != null) ? value.gameObject : null;
		}
	}
	
	/// <summary>
	/// Builds a new BattleSlots on each access from the current Units list, in list order.
	/// </summary>
	public BattleSlots RawSlots
	{
		get
		{
			BattleSlots p = new BattleSlots();
			foreach(var unit in Units)
			{
				p.Append( unit );
			}	
			
			return p;
		}
	}
	
	/// <summary>
	/// Same construction as RawSlots; because each access rebuilds the collection, reuse a local
	/// copy inside loops, as resetUI does.
	/// </summary>
	public BattleSlots AllSlots
	{
		get
		{
			BattleSlots p = new BattleSlots();
			
			foreach(var unit in Units)
			{
				p.Append( unit );
			}
			
			return p;
		}
	}

	/// <summary>
	/// Iteration order of these positions drives spawning and blanking; InitializePlayerUnits skips
	/// Hero if it is added here.
	/// </summary>
	public Slots[] listSlots = new Slots[] { Slots.F0, Slots.F1, Slots.F2, Slots.F3 };
	public float trailSpeed = 20;
	
	// Use this for initialization
	void Awake()
	{
		Instance = this;
	}
	
	void Start()
	{
	}
	
	void OnDestroy()
	{
		Instance = null;
	}
	
	// Update is called once per frame
	void Update()
	{
		if (!isGamePaused)
		{
			timeSinceTurnChanged += Time.deltaTime;
			// Outside PvP the timer keeps growing, but nothing acts on it.
			if (timeSinceTurnChanged > timeMaxPerTurn && Mode == BattleMode.PvP)
			{
				BattleHandler.Instance.callTurnTimeOut(Turn);
				ChangeTurn();
			}
		}
	}
	
	public void playMusic()
	{
		// Unity object truthiness: music starts only when a UI pack is loaded, with background
		// music played before the pack's own track.
		if (Instance.packSelector.currentUIPack)
		{
			BackgroundMusic.Play(-1);
			Instance.packSelector.currentUIPack.playMusic();
		}
	}
	
	public void stopMusic()
	{
		if (Instance.packSelector.currentUIPack)
		{
			Instance.packSelector.currentUIPack.stopMusic();
		}
	}

	/// <summary>
	/// Players must be set up before enemies: this method replaces Units, whereas the enemy methods
	/// append to it. It returns false at the first player unit whose slot was not spawned, leaving
	/// the units already placed in the list.
	/// </summary>
	public bool InitializePlayerUnits()
	{
		if (battle == null)
		{
			GameConsole.LogError("IScene.userData doesn't contain valid BattleInfo data!");
			return false;
		}

		// initialize player unit's slots
		Units = new List<BattleSlotBase>();
		foreach (var slot in listSlots)
		{
			if (slot != Slots.Hero)
			{
				// One fresh slot per position; it has no Entity yet, so AddUnit initializes it as
				// an empty holder.
				var battleUnit = spawnUnit(Relation.Friendly, slot);
				if (battleUnit != null)
				{
					AddUnit(battleUnit);
				}
			}
		}

		List<Slots> usedSlots = new List<Slots>();

		// initialize units, and add them to the battle field
		int UnitsCount = Mathf.Min(4, battle.PlayerUnits.Count);
		BattleSlots tempSlots = new BattleSlots();
		for (int i = 0; i < UnitsCount; i++)
		{
			var unitInfo = battle.PlayerUnits[i];

			// Finds the slot spawned above; calling AddUnit again removes it and re-adds it, so
			// Initialize now runs with the real Entity.
			var battleUnit = GetUnit(Relation.Friendly, unitInfo.Slot);
			if (battleUnit != null)
			{
				foreach (var unitEquip in unitInfo.EquippedItems)
				{
					// Links each equipped entry to the matching inventory item before the unit
					// initializes, because perks and equipment are applied from that link
					// afterwards.
					var inventoryItem = battle.PlayerItems.findById(unitEquip.Id);
					unitEquip._userData = inventoryItem;
				}

				battleUnit.Entity = unitInfo;

				AddUnit(battleUnit);
				usedSlots.Add(unitInfo.Slot);
				tempSlots.Append(battleUnit);
			}
			else
			{
				GameConsole.LogError("Didn't found unit at slot " + unitInfo.Slot);
				return false;
			}
		}

		// set all other slots to empty
		foreach (var slot in listSlots)
        {
			// Positions not claimed by any player unit keep their spawned slot but are marked
			// empty.
			if (!usedSlots.Contains(slot))
            {
				var emplyUnit = GetUnit(Relation.Friendly, slot);
				if (emplyUnit != null)
                {
					emplyUnit.setEmpty();
                }
            }
        }

		// applying perks and equippments
		foreach (var unitSlot in tempSlots)
        {
			unitSlot.inintializePerksAndEquippment(tempSlots);
		}
		// END applying perks and equippments

		// applying global effects
		foreach (var unitSlot in tempSlots)
		{
			unitSlot.applyGlobalEffects( tempSlots, battle.PersistentPlayerActions );
		}
		// END applying global effects

		if (BattlePotionsHandler.self != null)
		{
			BattlePotionsHandler.self.SetItems(battle.PlayerItems);
		}

		return true;
	}
	
	/// <summary>
	/// Same flow as the player version, but it spawns every listed position, including Hero, has no
	/// equipment or perk passes, and appends to Units instead of replacing it.
	/// </summary>
	public bool InitializeEnemyUnits()
	{
		if (battle == null)
		{
			GameConsole.LogError("IScene.userData doesn't contain valid BattleInfo data!");
			return false;
		}

		// initialize enemy unit's slots
		foreach (var slot in listSlots)
		{
			var battleUnit = spawnUnit(Relation.Hostile, slot);
			if (battleUnit)
            {
				AddUnit(battleUnit);
            }
		}

		List<Slots> usedSlots = new List<Slots>();

		// initialize units, and add them to the battle field
		int UnitsCount = (battle.EnemyUnits.Count < 4) ? battle.EnemyUnits.Count : 4;
		for (int i = 0; i < UnitsCount; i++)
		{
			var unitInfo = battle.EnemyUnits[i];
			var battleUnit = GetUnit(Relation.Hostile, unitInfo.Slot);
			if (battleUnit != null)
            {
				battleUnit.Entity = unitInfo;
			
				AddUnit(battleUnit);
				usedSlots.Add(unitInfo.Slot);
			}
			else
			{
				GameConsole.LogError("Didn't found unit at slot " + unitInfo.Slot);
				return false;
			}
		}

        // set all other slots to empty
		foreach (var slot in listSlots)
		{
			if (!usedSlots.Contains(slot))
			{
				var emplyUnit = GetUnit(Relation.Hostile, slot);
				if (emplyUnit != null)
                {
					emplyUnit.setEmpty();
                }
			}
		}

		return true;
	}
	
	/// <summary>
	/// Clears the monster parents, then for each of positions 0 to 4 taken from listSlots spawns a
	/// monster slot and either binds the matching monster or marks it empty. Perks are applied only
	/// after every position is placed.
	/// </summary>
	public bool InitializeEnemies(MonsterInfoList monsters)
	{
		if (battle == null)
		{
			GameConsole.LogError("IScene.userData doesn't contain valid BattleInfo data!");
			return false;
		}
		
		// Monsters
		foreach(var slots in hostileMonstersSlots)
		{
			// Detaches earlier monster slot objects so they no longer sit under these parents
			// before new ones are spawned.
			slots.transform.DetachChildren();
		}
		
		var battleMonstersSlots = new BattleSlots();
		for (int i = 0; i < 5; i++)
		{
			var slot = listSlots[i];
			var monsterInfo = monsters.findBySlot(slot);
			if (monsterInfo != null)
			{
				var battleMonster = spawnMonster(monsterInfo.Slot);
				if (battleMonster)
				{
					battleMonster.Entity = monsterInfo;
					
					AddUnit(battleMonster);
					battleMonstersSlots.Append(battleMonster);
				}
			}
            else
            {
				var battleUnit = spawnMonster(slot);
				if (battleUnit)
                {
					battleUnit.setEmpty();
					AddUnit(battleUnit);
				}
			}
		}
		
		// Taken after every monster is added, so the alive set covers all of Units, both sides
		// included, not just the new monsters.
		var aliveBattleSlots = Instance.AllSlots.Alive();
		foreach(var slot in battleMonstersSlots)
		{
			slot.inintializePerksAndEquippment( aliveBattleSlots );
		}
		return true;
	}
	
	public void AddUnit(BattleSlotBase battleUnit)
	{
		if (battleUnit != null)
		{
			SetUnit(battleUnit.Relation, battleUnit.Slot, battleUnit);
		}
	}
	
	/// <summary>
	/// Steps run in order: evict the occupant, stamp the position, add to Units, announce the add,
	/// initialize with the entity and balance data, activate, and announce initialization. Passing
	/// null only empties the pair, and re-adding the same unit makes it go through removal and
	/// initialization again.
	/// </summary>
	public void SetUnit(Relation relation, Slots slot, BattleSlotBase battleUnit)
	{
		RemoveUnit(relation, slot);
		
		if (battleUnit != null)
		{
			battleUnit.Slot = slot;
			battleUnit.Relation = relation;
			Units.Add(battleUnit);
			
			BattleHandler.Instance.callUnitAdded(battleUnit);
			
			battleUnit.Initialize(battleUnit.Entity, BalanceAsset.Instance);

			battleUnit.gameObject.SetActive(true);
			
			BattleHandler.Instance.callUnitInitialized(battleUnit);
		}
	}
	
	/// <summary>
	/// The deinitialized event fires while the unit is still listed and active; the removed event
	/// fires after it is taken out and deactivated. The GameObject itself is kept.
	/// </summary>
	public void RemoveUnit(BattleSlotBase battleUnit)
	{
		if (battleUnit != null)
		{
			BattleHandler.Instance.callUnitDeinitialized(battleUnit);
			
			Units.Remove(battleUnit);
			battleUnit.gameObject.SetActive(false);
			
			BattleHandler.Instance.callUnitRemoved(battleUnit);
		}
	}
	
	/// <summary>
	/// Linear scan that returns the first match in list order, or null.
	/// </summary>
	public BattleSlotBase GetUnit(Relation relation, Slots slot)
	{
		foreach (var battleUnit in Units)
		{
			if (battleUnit.Slot == slot && battleUnit.Relation == relation)
			{
				return battleUnit;
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// Unity truthiness on the result, so a missing slot is a no-op.
	/// </summary>
	public void RemoveUnit(Relation relation, Slots slot)
	{
		var battleUnit = AllSlots.WithRelation(relation).AtSlot(slot);
		if (battleUnit)
		{
			RemoveUnit(battleUnit);
		}
	}
	
	/// <summary>
	/// Forwards secondSlot so that when that position is vacant, the first unit simply moves there.
	/// </summary>
	public void SwapUnits(Slots firstSlot, Slots secondSlot, Relation relation)
	{
		var firstBattleSlot = GetUnit(relation, firstSlot);
		var secondBattleSlot = GetUnit(relation, secondSlot);
		SwapUnits(firstBattleSlot, secondBattleSlot, secondSlot);
	}
	
    /// <summary>
    /// Only the Slot values change; Units and transforms stay as they are. Example: A at F0 and B
    /// at F2 become A at F2 and B at F0, with one slot-changed event each. A null first unit does
    /// nothing.
    /// </summary>
    public void SwapUnits(BattleSlotBase firstBattleSlot, BattleSlotBase secondBattleSlot, Slots secondSlot = Slots.None)
    {
        if (firstBattleSlot != null)
        {
            if (secondBattleSlot != null)
            {
                Slots firstOldSlot = firstBattleSlot.Slot; 
                firstBattleSlot.Slot = secondBattleSlot.Slot;
                secondBattleSlot.Slot = firstOldSlot;

                BattleHandler.Instance.callUnitSlotChanged(firstBattleSlot, firstBattleSlot.Slot);
                BattleHandler.Instance.callUnitSlotChanged(secondBattleSlot, secondBattleSlot.Slot);
            }
            else
            {
                firstBattleSlot.Slot = secondSlot;

				BattleHandler.Instance.callUnitSlotChanged(firstBattleSlot, firstBattleSlot.Slot);
            }
        }
    }
	
	public void ChangeTurn()
	{
		EndTurn();
		BeginTurn();
	}

	public void EndTurn()
	{
		BattleHandler.Instance.callTurnEnded(Turn);
	}
	
	/// <summary>
	/// Each element is cast to BattleSlotMonster, so the Monster-fraction filter must yield only
	/// monster slots; sorting and input priority are refreshed before the turn begins.
	/// </summary>
	void OnMonstersPlaced()
	{
		var aliveAndSpawnedMonsters = AllSlots.AllNotEmpty().WithFraction(Fractions.Monster);
		foreach(BattleSlotMonster monster in aliveAndSpawnedMonsters)
		{
            monster.updateSortingOrders();
			monster.updateInputPriority();
		}
		BeginTurn();
	}

	public void BeginTurn()
	{
	}
	

	
	public void ReBeginTurnByMonsters()
	{
	}
	
	/// <summary>
	/// Must run before the Initialize methods. The pack loads through a callback, and music can
	/// only start once OnPackLoaded fires.
	/// </summary>
	public void setBattleInfo(BattleInfo bInfo)
	{
		battle		= bInfo;
		
		spriteManager= this.GetComponent<SpriteManager>();
		battleScene	= this.GetComponent<BattleScene>();
		
		var pack = this.transform.FindChild("pack");
		if (pack != null && Mode == BattleMode.Combat)
		{
			packSelector = pack.gameObject.GetComponent<BattlePackSelector>();
			packSelector.changePack( bInfo.LocationSkin, OnPackLoaded );
		}
	}
	
	void OnPackLoaded()
	{
		if (PlayerInfo.sharedInstance.settings.musicOn)
		{
			playMusic();	
		}
	}
	
	/// <summary>
	/// Pushes a "fade" input context and disables layer 0; OnFadeFinished pops it, so the two calls
	/// must come in pairs.
	/// </summary>
	void OnFadeStarted()
	{
		Input2D.Instance.Push("fade");
		Input2D.Instance.setLayerActivity(0, false);
	}
	
	void OnFadeFinished()
	{
		Input2D.Instance.Pop();
	}
	
	/// <summary>
	/// Maps F0 to F3 to 0 to 3 and Hero to 4; any other value gives -1, which callers must
	/// range-check before indexing the parent arrays.
	/// </summary>
	public int slotToIndex(Slots slot)
	{
		switch( slot )
		{
		case Slots.F0:	return 0;
		case Slots.F1:	return 1;
		case Slots.F2:	return 2;
		case Slots.F3:	return 3;
		case Slots.Hero:return 4;
		}
		
		return -1;
	}


	// Спавн юнита на определенной позиции
	public BattleSlotBase spawnUnit(Relation relation, Slots slot)
	{
		// Only indices 0 to 3 are allowed, so Hero (4) and unknown slots (-1) are rejected.
		int index = slotToIndex(slot);
		if (index < 0 || index > 3)
		{
			GameConsole.LogWarningFormat("Wrong unit slot index! {0}/{1}", slot, index);
			return null;
		}
		
		if (friendlyUnitsSlots.Length < 3)
		{
			GameConsole.LogError("Friendly units slots not set!");
			return null;
		}
		if (hostileUnitsSlots.Length < 3)
		{
			GameConsole.LogError("Hostile units slots not set!");
			return null;
		}
		
		// Find a correct parent for the slot
		// We have separate slots for friendly and hostile battle units
		GameObject baseParent = (relation == Relation.Friendly) ? friendlyUnitsSlots[index] : hostileUnitsSlots[index];
		if (baseParent == null)
		{
			GameConsole.LogError("Couldn't find unit parent object!");
			return null;
		}
		
		if (slotPrefab == null)
		{
			GameConsole.LogError("Slot prefab not set!");
			return null;
		}
		
		
		// Creating a new slot
		var newSlot = Instantiate(slotPrefab) as GameObject;
		
		// Parent it to our spawn object
		newSlot.transform.SetParent(baseParent.transform);
		
		// Reset parameters, because we are gonna change them in a second
		newSlot.transform.localScale = new Vector3(0.02f, 0.02f, 1.0f);
		(newSlot.transform as RectTransform).anchoredPosition = Vector2.zero;
		
		
		// For example "Player-Hostile-F2"; unit slots always carry the Player fraction, even on
		// the hostile side.
		newSlot.name = string.Format("{0}-{1}-{2}", Fractions.Player, relation, slot);
		
		var battleSlot = newSlot.GetComponent<BattleSlotBase>();
		if (battleSlot == null)
		{
			GameConsole.LogError("Slot prefab doesn't have a battle slot!");
			return null;
		}
		
		// The fields are stamped here so that AddUnit can place the slot by its own relation and
		// slot.
		battleSlot.Slot		= slot;
		battleSlot.Relation	= relation;
		battleSlot.Fraction	= Fractions.Player;
		
		return battleSlot;
	}
	
	// Спавн монстра на определенной позиции
	public BattleSlotBase spawnMonster(Slots slot)
	{
		// Accepts index 4 as well, so Hero is a valid monster position and five parents are
		// needed.
		int index = slotToIndex(slot);
		if (index < 0 || index > 4)
		{
			GameConsole.LogError("Wrong unit slot index!");
			return null;
		}
		
		if (hostileMonstersSlots.Length < 5)
		{
			GameConsole.LogError("Hostile monsters slots not set!");
			return null;
		}
		
		GameObject baseParent = hostileMonstersSlots[index];
		if (baseParent == null)
		{
			GameConsole.LogError("Couldn't find unit parent object!");
			return null;
		}
		
		if (slotMonster == null)
		{
			GameConsole.LogError("Slot prefab not set!");
			return null;
		}
		
		var newSlot = Instantiate(slotMonster) as GameObject;
		
		// Parent it to our spawn object
		newSlot.transform.parent = baseParent.transform;
		
		// Reset parameters, because we are gonna change them in a second
		newSlot.transform.localPosition = Vector3.zero;
		newSlot.transform.localRotation = Quaternion.identity;
		newSlot.transform.localScale = Vector3.one * 2f;
		
		newSlot.name = string.Format("{0}-{1}-{2}", Fractions.Player, Relation.Hostile, slot);
		
		var battleSlot = newSlot.GetComponent<BattleSlotBase>();
		if (battleSlot == null)
		{
			GameConsole.LogError("Slot prefab doesn't have a battle slot!");
			return null;
		}
		
		battleSlot.Slot = slot;
		battleSlot.Relation = Relation.Hostile;
		battleSlot.Fraction = Fractions.Monster;
		
		// Replaces the zeroed local position; this must follow the Fraction assignment, since
		// getPositionForUnitAndSlot branches on it.
		newSlot.transform.position = getPositionForUnitAndSlot(battleSlot, slot);
		
		return battleSlot;
	}
	
	/// <summary>
	/// Resets every slot's visuals except the selected caster, which keeps its highlight.
	/// </summary>
	public void resetUI()
	{
		var slots = AllSlots;
		if (SelectedSlot == null)
		{
			foreach (BattleSlotBase p in slots)
			{
				p.reset();
			}
		}
		else
		{
			foreach (BattleSlotBase p in slots)
			{
				if (SelectedSlot == p)
				{
					continue;
				}
				
				p.reset();
			}
		}
	}
	
	/// <summary>
	/// Clears any caster and any item before selecting; passing null just leaves nothing selected.
	/// </summary>
	public void SelectCaster(BattleSlotBase slot)
	{
		if (SelectedSlot != null)		
		{
			DeselectCaster();
		}
		
		if (SelectedItem != null)
		{
			DeselectItem();
		}
		
		SelectedSlot = slot;
		if (SelectedSlot != null)
		{
			SelectedSlot.setSelected();	
			BattleHandler.Instance.callUnitSelected(SelectedSlot);
		}
	}
	
	public void SelectTarget(BattleSlotBase target)
	{
		var caster = SelectedSlot;
		if (caster != null)
		{
			if (target != null)
			{
                BattleHandler.Instance.callTargetSelected(caster, target);
				
				// The caster is cleared only after the target event, so handlers can still read
				// SelectedSlot.
				Instance.DeselectCaster();
			}
			else
			{
				GameConsole.LogError("Selected target is NULL!");
			}
		}
		else
		{
			GameConsole.LogError("Selected caster is NULL!");
		}	
	}
	
	public void SelectItemTarget(BattleSlotBase target)
	{
        var item = SelectedItem;
		if (item != null)
		{
			if (target != null)
			{
                // A null caster in the target event marks an item use, and the item-used event
                // follows it.
                BattleHandler.Instance.callTargetSelected(null, target);
				BattleHandler.Instance.callItemUsed(item, target);
				
				Instance.DeselectItem();
			}
			else
			{
				GameConsole.LogError("Selected target for item is NULL!");
			}
		}
		else
		{
			GameConsole.LogError("Selected item is NULL!");
		}	
	}
	
	public void SelectItem(InventoryItemInfo item)
	{
		if (SelectedSlot != null)		
		{
			DeselectCaster();
		}
		
		if (SelectedItem != null)
		{
			DeselectItem();
		}
		
		SelectedItem = item;
		if (SelectedItem != null)
		{
            BattleHandler.Instance.callItemSelected(item);
		}
		else
		{
			GameConsole.LogError("Selected item is NULL!");
		}
	}
	
	/// <summary>
	/// The item is cleared even when it was already null, after an error is logged.
	/// </summary>
	public void DeselectItem()
	{
		if (Instance.SelectedItem != null)
		{
			Instance.resetUI();
			BattleHandler.Instance.callItemDeselected(Instance.SelectedItem);
		}
		else
		{
			Debug.LogError("Selected item was NULL");
		}
		Instance.SelectedItem = null;
	}
	
	/// <summary>
	/// setDeselected must come first: resetUI skips the slot that is still selected, so without it
	/// the caster would keep its highlight.
	/// </summary>
	public void DeselectCaster()
	{
		if (Instance.SelectedSlot != null)
		{
			Instance.SelectedSlot.setDeselected();
			Instance.resetUI();
			BattleHandler.Instance.callUnitDeselected(Instance.SelectedSlot);
		}
		Instance.SelectedSlot = null;
	}
	
	/// <summary>
	/// Deselects only when the given slot is the current caster.
	/// </summary>
	public void DeselectCaster(BattleSlotBase slot)
	{
		if (slot != null)
		{
			if (Instance.SelectedSlot == slot)
			{
				DeselectCaster();
			}
		}
	}
	
	/// <summary>
	/// A caster takes precedence over an item, and only one of them is cleared per touch.
	/// </summary>
	void OnTouchBegan()
	{
		if (SelectedSlot != null)
		{
			DeselectCaster();
		}
		else if (SelectedItem != null)
		{
			DeselectItem();
		}
		else
		{
			GameConsole.LogWarning("On Unit Deselected SelectedSlot was null!");
		}
	}

	/// <summary>
	/// Returns the alive hostile monsters in F3 and Hero only when none are alive in F0 to F2;
	/// otherwise it returns an empty set. Example: a lone monster alive at F3 is returned.
	/// </summary>
	public BattleSlots checkMonstersPositions()
	{
		BattleSlots hostileUnits 	= Instance.AllSlots.AllNotEmpty().WithFraction(Saga.Common.Fractions.Monster).WithRelation(Saga.Common.Relation.Hostile).Alive();
		
		// Check if we don't have a front monster
		BattleSlots frontUnitsSlots = hostileUnits.WithSlot(Slots.F0 | Slots.F1 | Slots.F2);
		
		// Check if we don't have a middle unit
		BattleSlots middleUnitsSlots = hostileUnits.WithSlot(Slots.F3 | Slots.Hero);
		
		// If we don't have a forward monster, we move monsters from the middle.
		if (frontUnitsSlots.Count == 0 && middleUnitsSlots.Count > 0)
		{
			return middleUnitsSlots;
		}
		
		return new BattleSlots();
	}

	/// <summary>
	/// Monsters use the "monsters-effects" manager and players use "units-effects"; any other
	/// fraction, or a missing manager, logs an error and returns null.
	/// </summary>
	public GameObject createTrailFor(Fractions fraction, string aname, Vector3 position)
	{
		if (fraction == Fractions.Monster)
		{
			var p = PrefabManager.findManagerByName("monsters-effects");
			if (p)
			{
				return p.create(aname, position);
			}
			Debug.LogError("NO MANAGER monsters-effects");
		}
		else if (fraction == Fractions.Player)
		{
			var p = PrefabManager.findManagerByName("units-effects");
			if (p)
			{
				return p.create(aname, position);
			}
			Debug.LogError("NO MANAGER units-effects");
		}
		else
		{
			Debug.LogError("WRONG FRACTION");
		}
		
		return null;
	}
	
	/// <summary>
	/// Same manager lookup as createTrailFor, but it returns the prefab without creating anything
	/// and fails silently with null.
	/// </summary>
	public GameObject findTrailPrefabFor(Fractions fraction, string aname)
	{
		if (fraction == Fractions.Monster)
		{
			var p = PrefabManager.findManagerByName("monsters-effects");
			if (p)
			{
				return p.findPrefabByName(aname);
			}
		}
		else if (fraction == Fractions.Player)
		{
			var p = PrefabManager.findManagerByName("units-effects");
			if (p)
			{
				return p.findPrefabByName(aname);
			}
		}
		
		return null;
	}

	/// <summary>
	/// Returns how long the trail travels. A traveling trail is created at from, parented to the
	/// target and animated to its center over time multiplied by speedScale, then deactivated after
	/// the same time; with a time of 0.5 and a speedScale of 2 it returns 1.0. A stationary trail
	/// sits at the center, lasts speedScale seconds and yields 0.
	/// </summary>
	public float SpawnTrail(BattleSlotBase target, string trailName, Vector3 from, float time)
	{
		float trailTime = 0.0f;

		GameConsole.LogFormat("WILL SPAWN EFFECT '{0}' FOR {1}", trailName, target.Fraction);

		// target trail name
		if (!string.IsNullOrEmpty(trailName))
		{
			var __pr = findTrailPrefabFor(target.Fraction, trailName);
			if (__pr == null)
			{
				Debug.LogErrorFormat("Couldnt find trail prefab '{0}'!", trailName);
				return trailTime;
			}

			// getting trail prefab
			var battlePrefab = __pr.GetComponent<BattleTrail>();
			
			if (battlePrefab != null)
			{
				// getting position from target's 'center' transform
				Vector3 to = target.center.position;

				battlePrefab.target = target.transform;

				// prefab is initialized to be traveling? kinda deprecated thing
				if (battlePrefab.isTraveling)
				{
					
					var go = createTrailFor(target.Fraction, trailName, from);
					if (go)
					{
						go.transform.SetParent(null);
						
						trailTime = time * battlePrefab.speedScale;
						
						go.transform.SetParent(target.transform);
						TrailAnimation.CreateOrAdd(go, from, to, trailTime);
						DeactivateWithDelay.CreateOrAdd(go, trailTime);
						
						Debug.LogFormat("Spawned trail prefab '{0}'![{1}]", trailName, trailTime);	
					}
					else
					{
						Debug.LogErrorFormat("Couldnt create trail prefab '{0}'!", trailName);	
					}
				}
				else
				{
					// create a trail prefab
					var go = createTrailFor(target.Fraction, trailName, from);

					if (go)
					{
						go.transform.SetParent(target.transform);
						go.transform.position = to;
						
						DeactivateWithDelay.CreateOrAdd(go, battlePrefab.speedScale);
						Debug.LogFormat("Spawned trail prefab '{0}'!", trailName);	
					}
					else
					{
						Debug.LogErrorFormat("Couldnt create trail prefab '{0}'!", trailName);	
					}
				}
			}
			else
			{
				Debug.LogErrorFormat("Invalid trail prefab '{0}'!", trailName);
			}
		}

		return trailTime;
	}

	/// <summary>
	/// Always returns 0. The effect spawns at the target's center, and its lifetime comes from the
	/// BattleTrail on the created instance, not on the prefab.
	/// </summary>
	public float SpawnTrail(BattleSlotBase target, string trailName)
	{
		float trailTime = 0.0f;

		GameConsole.LogFormat("WILL SPAWN EFFECT '{0}' FOR {1}", trailName, target.Fraction);

		// target trail name
		if (!string.IsNullOrEmpty(trailName))
		{
			var __pr = findTrailPrefabFor(target.Fraction, trailName);
			if (__pr == null)
			{
				return trailTime;
			}
			
			// getting position from target's 'center' transform
			Vector3 to = target.center.position;
			
			// create a trail prefab
			var go = createTrailFor(target.Fraction, trailName, to);
			if (go)
			{
				go.transform.SetParent(target.transform);
				
				var battlePrefab = go.GetComponent<BattleTrail>();
				
				if (battlePrefab != null)
				{
					// deactivate after delay
					DeactivateWithDelay.CreateOrAdd(go, battlePrefab.speedScale);
					GameConsole.LogFormat("Spawned trail prefab '{0}'!", trailName);
				}
				else
				{
					GameConsole.LogWarningFormat("Invalid trail prefab '{0}'!", trailName);
				}
			}
			else
            {
				GameConsole.LogWarningFormat("Trail '{0}' not found!", trailName);
            }
			
		}
		else
		{
			GameConsole.LogErrorFormat("Trail is empty!");
		}

		return trailTime;
	}

	// Utilities
	
	public static Vector3 getPositionForUnitAndSlot(BattleSlotBase unit, Slots slot)
	{
		// The index is used unchecked, so slot must map to 0 to 4, and only 0 to 3 for Player
		// units.
		int index = Instance.slotToIndex(slot);

		if (unit.Fraction == Saga.Common.Fractions.Monster)  
		{
			var parent1 = Instance.hostileMonstersSlots[index];
			
			Vector3 p = parent1.transform.position;

			if (unit.AsMonster.monsterSkinOptions != null)
			{
				if(unit.AsMonster.monsterSkinOptions.useAlternativePositionSet)
				{
					p = Instance.hostileMonstersSlots2[index].transform.position;
				}
			}

			return p;
		}
		else if (unit.Fraction == Saga.Common.Fractions.Player)
		{
			var parent1 = Instance.friendlyUnitsSlots[index];
			
			Vector3 p = parent1.transform.position;

			return p;
		}

		return Vector3.zero;
	}
}

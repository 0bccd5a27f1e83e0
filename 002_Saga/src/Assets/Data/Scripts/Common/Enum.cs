/*
 * Defines the shared integer codes that the game's skills, battles, rewards, quests and equipment
 * are described with. Most enums list one primary value per concept and then add alias names that
 * reuse an existing value, so different spellings compile to the same number and compare equal.
 * The enums marked Flags (Targets, RewardItemType, Relation, Slots, Fractions) are bit sets
 * combined with | and tested with &; the rest are single-choice codes. No methods or state live
 * here, so renumbering a member changes the meaning of every integer of that type.
 */
using System;

namespace Saga.Common
{
	/// <summary>
	/// Tiers One to Ten equal their numeric rank, so a tier casts to and from its number directly,
	/// and Random (11) sits past the ranks. The alias groups below only reach Eight, so Nine, Ten
	/// and Random have one name each.
	/// </summary>
	public enum Tier
	{
		None = 0,
		One = 1,
		Two = 2,
		Three = 3,
		Four = 4,
		Five = 5,
		Six = 6,
		Seven = 7,
		Eight = 8,
		Nine = 9,
		Ten = 10,
		Random = 11,
		// names used by the mercenaries scene
		null_tier = None,
		tier_1 = One,
		tier_2 = Two,
		tier_3 = Three,
		tier_4 = Four,
		tier_5 = Five,
		tier_6 = Six,
		tier_7 = Seven,
		tier_8 = Eight,
		// names used by the training scene
		I = One,
		II = Two,
		III = Three,
		IV = Four,
		V = Five,
		VI = Six,
		VII = Seven,
		VIII = Eight
	}

	/// <summary>
	/// Common through Legendary rise by one from 0, with Random (5) after them. Every alias below
	/// resolves to 0, so a switch can hold only one of Common and its aliases as a case label; a
	/// second label with the same value does not compile.
	/// </summary>
	public enum Rarity
	{
		Common = 0,
		Magic = 1,
		Rare = 2,
		Epic = 3,
		Legendary = 4,
		Random = 5,
		// names used by the blacksmith, inventory, shop and sprite helpers for the lowest (unbadged) rarity
		Rarity1 = Common,
		R0 = Common,
		Normal = Common,
		None = Common,
		UNKNOWN = Common,
		undefined = Common,
	}

	/// <summary>
	/// Unused and its aliases None and Normal all equal 0, and Immediate (9) follows the numbered
	/// steps One to Eight.
	/// </summary>
	public enum Rates
	{
		Unused = 0,
		One = 1,
		Two = 2,
		Tree = 3,
		Four = 4,
		Five = 5,
		Six = 6,
		Seven = 7,
		Eight = 8,
		Immediate = 9,
		// names used by the effect code
		None = Unused,
		Normal = Unused
	}

	/// <summary>
	/// Human through Dragon are single bits, but DarkElf onward run 65 to 72 and each contains the
	/// Dragon bit (64). The enum has no Flags attribute, so races are told apart by equality:
	/// (Races.DarkElf &amp; Races.Dragon) is nonzero.
	/// </summary>
	public enum Races
	{
		None = 0,
		Human = 1,
		Elf = 2,
		Dwarf = 4,
		Orc = 8,
		Undead = 16,
		Beast = 32,
		Dragon = 64,
		DarkElf = 65,
		Demon = 66,
		Goblin = 67,
		Golem = 68,
		Monster = 69,
		Shade = 70,
		Spirit = 71,
		Troll = 72,
	}

	/// <summary>
	/// Codes run 0 to 18 without gaps; the aliases at the end reuse existing values, so for example
	/// SkillTypes.Buff == SkillTypes.PERSISTENT_POSITIVE (9) is true.
	/// </summary>
	public enum SkillTypes
	{
		None = 0,
		Skill = 1,
		Perk = 2,
		Potion = 3,
		Trap = 4,
		Player = 5,
		Equippment = 6,
		Environment = 7,
		Persistent = 8,
		PERSISTENT_POSITIVE = 9,
		PERSISTENT_NEGATIVE = 10,
		Aura = 11,
		Damage = 12,
		Destroy = 13,
		Base = 14,
		BaseBuff = 15,
		BattleCommand = 16,
		ACTIVE_SPECIAL_SKILL = 17,
		PASSIVE_SPECIAL_SKILL = 18,
		// names used by the battle requests and effect panels
		Equip = Equippment,
		Consumable = Potion,
		BuffDebuff = Persistent,
		Buff = PERSISTENT_POSITIVE,
		Debuff = PERSISTENT_NEGATIVE,
	}

	[Serializable]
	public enum SkillSubTypes
	{
		None = 0,
		Strike = 1,
		Spell = 2,
		Technique = 3,
		Curse = 4,
		Blessing = 5,
		Power = 6,
		ReactiveSkill = 7,
		// name used by the battle action helper
		Physical = Strike,
	}

	/// <summary>
	/// Heal is Restore (1), Direct is Damage (2), StatBuff is Increase (3), and both Reduce and
	/// StatDecrease are Decrease (4).
	/// </summary>
	[Serializable]
	public enum SkillEffects
	{
		None = 0,
		Restore = 1,
		Damage = 2,
		Increase = 3,
		Decrease = 4,
		FreezeAbilityType = 5,
		ImmunityToAbilityType = 6,
		Resurrect = 7,
		MoveToFront = 8,
		MoveToBack = 9,
		MoveToSide = 10,
		MoveToTargetsSide = 11,
		Summon = 12,
		Root = 13,
		Remove = 14,
		Reflect = 15,
		Transform = 16,
		ShieldBuff = 17,
		HealOverTimeBuff = 18,
		UnSelectable = 19,
		UnTargetable = 20,
		HealthPointsResistance = 21,
		HpPercentage = 22,
		PER_TURN = 23,
		INSTANTLY = 24,
		TEMPORARY = 25,
		Stun = 26,
		Move = 27,
		RangedMove = 28,
		Teleport1 = 29,
		Teleport2 = 30,
		// names used by the battle and effect code
		Heal = Restore,
		Reduce = Decrease,
		StatBuff = Increase,
		StatDecrease = Decrease,
		Direct = Damage
	}

	[Serializable]
	public enum SkillStats
	{
		None = 0,
		STR = 1,
		INT = 2,
		DEX = 3,
		VIT = 4,
		Cooldown = 5,
		HP = 6,
		DamageReduction = 7,
		CritChance = 8,
		CritChanceMultiplier = 9,
		MissChance = 10,
		EffectBlessing = 11,
		EffectCurse = 12,
		EffectTechnique = 13,
		AllAbilities = 14,
		AbilityStrike = 15,
		AbilitySpell = 16,
		AbilityTechnique = 17,
		AbilityCurse = 18,
		AbilityBlessing = 19,
		StrikeResistance = 20,
		SpellResistance = 21,
		TechniqueResistance = 22,
		CurseResistance = 23,
		Gold = 24,
		Experience = 25,
		Items = 26,
		EvadeChance = 27,
		BlockChance = 28,
		StatsExceptVIT = 29,
		AllResistances = 30,
		EffectTrap = 31,
		Power = 32,
		SID = 33,
		CriticalResistance = 34,
		AllStats = 35,
		ATTACK = 36,
		ATTACK_RATE = 37,
		ATTACK_BLADE = 38,
		ATTACK_PIERCE = 39,
		ATTACK_SPELL = 40,
		ATTACK_HOLY = 41,
		ATTACK_UNHOLY = 42,
		// names used by the battle, temple and request code
		NONE = None,
		Str = STR,
		Strength = STR,
		Dex = DEX,
		Dexterity = DEX,
		Int = INT,
		Intelligence = INT,
		Vit = VIT,
		Vitality = VIT,
		HitPoints = HP,
		Hp = HP,
		HEALTH = HP,
		CurrentHP = HP,
		DamageMitigation = DamageReduction,
		Defence = DamageReduction,
		CriticalChance = CritChance,
		MissedChanceMore = CritChanceMultiplier,
		MissedChance = MissChance,
		Strike = AbilityStrike,
		Spell = AbilitySpell,
		Technique = AbilityTechnique,
		Curse = AbilityCurse,
		Blessing = AbilityBlessing,
		BlessingCount = EffectBlessing,
		CurseCount = EffectCurse,
		TechniqueCount = EffectTechnique,
		Resistances = AllResistances,
		ResistanceStrike = StrikeResistance,
		ResistancePower = SpellResistance,
		ResistanceTechnique = TechniqueResistance,
		ResistanceCurse = CurseResistance,
		Item = Items,
		CoinDrop = Gold,
		XpGain = Experience,
		Atk = ATTACK,
		Matk = ATTACK_SPELL,
	}

	/// <summary>
	/// Numbered 0 to 34 in groups by delivery: melee, ranged, magic, heal, debuff, buff. The blank
	/// lines only separate groups and carry no meaning in the values.
	/// </summary>
	[Serializable]
	public enum SkillVisualEffect
	{
		None = 0,

		Melee_damage_single_bladed = 1,
		Melee_damage_single_blunt = 2,

		Melee_damage_multiple_bladed = 3,
		Melee_damage_multiple_blunt = 4,

		Melee_damage_claws = 5,

		Ranged_damage_single_arrow = 6,
		Ranged_damage_single_bolt = 7,
		Ranged_damage_single_bullet = 8,

		Ranged_damage_multiple_arrow = 9, 
		Ranged_damage_multiple_bolt = 10,
		Ranged_damage_multiple_bullet = 11,

		Magic_damage_single_ice = 12,
		Magic_damage_single_fire = 13,
		Magic_damage_single_electricity = 14,
		Magic_damage_single_light = 15,
		Magic_damage_single_dark = 16,
		Magic_damage_single_arcane = 17,
		Magic_damage_single_poison_acid = 18,

		Magic_damage_multiple = 19,

		Magic_damage_over_time_fire = 20,
		Magic_damage_over_time_poison_acid = 21,

		Heal_single = 22,
		Heal_multiple = 23,

		Debuff_armor_single = 24,
		Debuff_skill_single = 25,
		Debuff_attack_rate_single_root = 26,
		Debuff_attack_rate_single_blind_light = 27,
		Debuff_attack_rate_single_blind_dark = 28,
		Debuff_attack_rate_single_frozen = 29,
		Debuff_attack_rate_single_convulsions_from_electricity = 30,

		Debuff_any_multiple = 31,

		Buff_armor_single = 32,
		Buff_skill_single = 33,

		Buff_any_multiple = 34
	}

	[Serializable]
	public enum SkillSpecial
	{
		None = 0,
		Aimed = 1,
		Piercing = 2,
		TrueStrike = 3,
		Traumatizing = 4,
		Foccused = 5,
		Eldritch = 6
	}

	/// <summary>
	/// Compound targets are unions of the base bits. Two names can share one value: AnyBack and
	/// RandomBack are both Random|Back|Self = 8+2+16 = 26. Exclusions use &amp; ~Self, so
	/// RandomExceptSelf is RandomAll (27) with the 16 bit cleared, giving 11.
	/// </summary>
	[Flags]
	public enum Targets
	{
		None = 0,
		Front = 1,
		Back = 2,
		Selected = 4,
		Random = 8,
		Self = 16,
		Weak = 32,
		Free = 64,
		Previous = 128,
		NotPrevious = 256,
		Player = 512,
		Dead = 1024,
		Tank = 2048,

		// Compund:
		AnySelected = Selected | Front | Back | Self, // 23

		All = Front | Back | Self, // 19

		AllFront = Front | Self, // 17
		AnySelectedFront = Selected | Front, // 5

		AllBack = Back | Self, // 18
		AnyBack = Random | Back | Self, // 26
		AnySelectedBack = Selected | Back | Self, // 22

		RandomBack = Random | Back | Self, // 26
		RandomFront = Random | Front | Self, // 25
		RandomBackExceptSelf = RandomBack & ~Self, // 10
		RandomFrontExceptSelf = RandomFront & ~Self, // 9

		RandomAll = Random | All, // 27
		RandomExceptSelf = RandomAll & ~Self, // 11

		/// <summary>
		/// RandomAll (8|19 = 27) plus NotPrevious (256) gives 283.
		/// </summary>
		RandomExceptPrevious = (Random | All | NotPrevious), // 283

		AllExceptSelf = All & ~Self, // 3

		SameAsPrevious = All | Previous, // 147

		AllWeak = All | Weak, // 51
		AllFrontWeak = AllFront | Weak, // 49
		AnySelectedWeak = AnySelected | Weak, // 55
		AnySelectedFrontWeak = AnySelectedFront | Self | Weak, // 53

		RandomFree = RandomExceptSelf | Free, // 75

		/// <summary>
		/// Free|Front is 64+1 = 65, and FreeSlotInBack below is Free|Back = 66.
		/// </summary>
		FreeSlotInFront = Free | Front,
		FreeSlotInBack = Free | Back,

		RandomFreeOrDead = RandomExceptSelf | Free | NotPrevious | Dead, // 1355
		FreeOrDeadInFront = Free | Front | Dead, // 1089
		FreeOrDeadInBack = Free | Back | Dead, // 1090

		RandomFrontWeak = RandomFront | Weak, // 57
		RandomWeak = Random | All | Weak, // 59

		RandomDead = RandomExceptSelf | Dead, // 1035
		AllDead = AllExceptSelf | Dead, // 1027
		AnySelectedDead = Selected | Front | Back | Dead, // 1031
		// names used by the reflect and location code
		Single = Selected,
		RandomSlot = RandomAll
	}

	[Flags]
	public enum RewardItemType
	{
		None = 0,
		Currency = 1,
		Token = 2,
		Consumable = 4,
		Region = 8,
		Experience = 16,
		Equipment = 32,
		Recipe = 64,
		Material = 128,
		QuestItem = 256,
		Collection = 512,
		CollectionItem = 1024,
		Misc = 2048,
		/// <summary>
		/// All is 2047, the union of every flag from Currency (1) through CollectionItem (1024).
		/// Misc (2048) and every later flag lie outside it, so (x &amp; RewardItemType.All) is 0
		/// for them.
		/// </summary>
		All = 2047,
		Essence = 4096,
		Chest = 8192,
		Gem = 16384,
		Key = 32768,
		GroupDropMultiplier = 65536,
		SpecialDropMultiplier = 131072,
		ItemStack = 262144,
		// names used by the inventory, shop, vault and loot code
		GAME_CURRENCY = Currency,
		Gold = Currency,
		EXP = Experience,
		EQUIPMENT = Equipment,
		Equippment = Equipment,
		UNIT = Equipment,
		AVATARGEAR = Equipment,
		CONSUMABLE = Consumable,
		BOOSTERCONSUMABLE = Consumable,
		Item = Consumable,
		Blueprint = Recipe,
		SkillMaterial = Material,
		Resource = Material,
		CollectItem = CollectionItem,
		SET = Collection,
		ESSENCE = Essence,
		Items = Misc,
	}

	/// <summary>
	/// Random is 0, so a TokenType left at its default reads as Random; likewise a default
	/// TokenItemType is Unit.
	/// </summary>
	public enum TokenType
	{
		Random = 0,
		Custom = 1
	}
	public enum TokenItemType
	{
		Unit = 0,
		Item = 1
	}

	/// <summary>
	/// Any is Friendly|Hostile = 3 and does not include Global (4), so (r &amp; Relation.Any) is 0
	/// for Global alone; All and ALL are aliases of Any, not a union with Global. With this many
	/// names per value, ToString on a Relation returns one of the sharing names, which may differ
	/// from the one written in code.
	/// </summary>
	[Flags]
	public enum Relation
	{
		None = 0,
		Friendly = 1,
		Hostile = 2,
		Global = 4,
		Any = (Friendly | Hostile),
		// names used by the battle code, nodes, tutorials and requests
		FRIENDLY = Friendly,
		ALLY = Friendly,
		Ally = Friendly,
		Allies = Friendly,
		Human = Friendly,
		Hero = Friendly,
		Player = Friendly,
		Own = Friendly,
		Self = Friendly,
		CASTER = Friendly,
		HOSTILE = Hostile,
		ENEMY = Hostile,
		Enemy = Hostile,
		Foes = Hostile,
		Bot = Hostile,
		Opponent = Hostile,
		OPONENT = Hostile,
		All = Any,
		ALL = Any,
		NONE = None
	}

	// This is the relative positioning in 5-unit teams
	[Serializable]
	[Flags()]
	public enum Slots
	{
		None = 0,
		Front = 1 << 0,
		FrontLeft = 1 << 1,
		FrontRight = 1 << 2,
		BackLeft = 1 << 3,
		BackRight = 1 << 4,
		Player = 1 << 5,
		/// <summary>
		/// All covers the five team positions, 1+2+4+8+16 = 31. Player (32) lies outside it, so (s
		/// &amp; Slots.All) is 0 for Player.
		/// </summary>
		All = Front | BackLeft | BackRight | FrontLeft | FrontRight,
		// names used by the tutorials and the audio collection
		Center = Front,
		TopLeft = FrontLeft,
		TopRight = FrontRight,
		BottomLeft = BackLeft,
		BottomRight = BackRight,
		Left = FrontLeft,
		Right = FrontRight,
		LeftEnd = BackLeft,
		RightEnd = BackRight,
		// names used by the battle controller (by its slot index) and the battle scene
		F0 = Front,
		F1 = FrontLeft,
		F2 = FrontRight,
		F3 = BackLeft,
		Hero = BackRight,
		FIRST = Front,
		// names used by the monster slots and the monster placing node
		MidLeft = FrontLeft,
		MidRight = FrontRight,
		HostileCenter = Front,
		HostileLeft = FrontLeft,
		HostileRight = FrontRight,
		HostileFarLeft = BackLeft,
		HostileFarRight = BackRight,
		// names used by the tavern and the stats calculator
		EMPTY = None,
		NONE = None
	}

	[Flags]
	public enum Fractions
	{
		None = 0,
		Player = 1,
		Monster = 2,
		/// <summary>
		/// ALL is Player|Monster = 3. Each alias below reuses one of the two bits.
		/// </summary>
		ALL = Player | Monster,
		// names used by the battle effects and the flowgraph nodes
		Protagonists = Player,
		Hero = Player,
		Enemies = Monster,
		Hostile = Monster,
		MONSTER = Monster
	}

	public enum EquippmentSlot
	{
		None = 0,
		First = 1,
		Second = 2,
		Third = 3,
		Fourth = 4,
		Fifth = 5,
		Sixth = 6,
		// names used by the unit info panel (by its slot index)
		Head = First,
		Armor = Third,
		Gloves = Fifth,
		Belt = Second,
		Boots = Fourth,
		Weapon = Sixth,
		// names used by the unit list (by its slot index)
		LeftTopWeapon = First,
		RightTopWeapon = Third,
		LeftMidTopWeapon = Fifth,
		LeftBotWeapon = Second,
		RightMidTopWeapon = Fourth,
		RightBotWeapon = Sixth
	}

	public enum EquippmentType
	{
		None = 0,
		// the kinds the server's items and unit slots carry (a slot takes items of its kind)
		Head = 1,
		Armor = 2,
		Gloves = 3,
		Belt = 4,
		Boots = 5,
		Weapon = 6
	}

	/// <summary>
	/// Combat (0) is the default value of a BattleMode field; PvE and PvP are aliases of PVE (1)
	/// and PVP (2).
	/// </summary>
	public enum BattleMode
	{
		Combat = 0,
		PVE = 1,
		PVP = 2,
		PvA = 3,
		// names used by the battle nodes and panels
		PvE = PVE,
		PvP = PVP
	}

	public enum QuestType
	{
		Random = 0,
		Campaign = 1,
		Adventures = 2,
		Escort = 3,
		Elite = 4,
		Arena = 5
	}

	/// <summary>
	/// Easy to Expert rise from 0 to 3, so difficulties compare with &lt; and &gt;. Medium is the
	/// same value as Normal (1).
	/// </summary>
	public enum QuestDifficulty
	{
		Easy = 0,
		Normal = 1,
		Hard = 2,
		Expert = 3,
		// name used by the map scene
		Medium = Normal
	}

	public enum QuestTopology
	{
		World = 0,
		Personal = 1,
		// names used by the map scene
		Quest = World,
		Dungeon = Personal
	}

	/// <summary>
	/// Instant is 0, so an unset Duration reads as Instant.
	/// </summary>
	public enum Duration
	{
		Instant = 0,
		WhileActive = 1,
		Permanent = 2,
		Infinite = 3,
		Next = 4
	}

	/// <summary>
	/// Gold (0) is the default. Coins also resolves to 0, and every other alias resolves to Gem
	/// (1).
	/// </summary>
	public enum CurrencyType
	{
		Gold = 0,
		Gem = 1,
		// names used by the battle, lottery and loot code
		Gems = Gem,
		Premium = Gem,
		Diammonds = Gem,
		Coins = Gold
	}

	public enum MiscItemKeyType
	{
		Bronze = 0,
		Silver = 1,
		Gold = 2,
		Diamond = 3
	}

	public enum ActionType
	{
		Persistent = 0,
		Perk = 1,
		UpdateProperty = 2,
		AlwaysShow = 3
	}

	public enum ActionConditionTrigger
	{
		SLOT_HEALTH = 0,
		FRIENDLY = 1,
		HOSTILE = 2
	}

	public enum Elemental
	{
		Neutral = 0,
		Death = 1
	}

	/// <summary>
	/// This enum and the four that follow each hold only None (0). Any other integer cast to them
	/// has no name, and Enum.IsDefined returns false for it.
	/// </summary>
	public enum SlotStates
	{
		None = 0
	}

	public enum Transformation
	{
		None = 0
	}

	public enum TimingType
	{
		None = 0
	}

	public enum Classes
	{
		None = 0
	}

	public enum Quality
	{
		None = 0
	}
}

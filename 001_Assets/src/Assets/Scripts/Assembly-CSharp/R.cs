using System;
using System.Collections.Generic;
using Saga.Common;

public static class R
{
	static bool inputEnabled = true;

	// Cleared while a request runs or a popup blocks the screen (RInputEnabled, UnifiedRequest).
	public static bool InputEnabled
	{
		get { return inputEnabled; }
		set { inputEnabled = value; }
	}

	// tk2d sprites are 100 pixels to a world unit.
	public static float pixelToUnitCoef = 0.01f, unitToPixelCoef = 100f;

	// The badge sprite of each rarity.
	public static readonly Dictionary<Rarity, string> RarityString = Names<Rarity>(r => "rarity_" + r.ToString().ToLower());

	// The shown name of each unit class.
	public static Dictionary<Classes, string> UnitClassLocString { get { return Names<Classes>(c => LocalLang.findTextWithStringId("class_" + c.ToString().ToLower())); } }

	// The training label of each unit state ({0}: the missing gold).
	public static Dictionary<UnitLevelUpState, string> unitLevelUpStateString { get { return Names<UnitLevelUpState>(s => LocalLang.findTextWithStringId("training_state_" + s.ToString().ToLower())); } }

	// The adventure map's encounter icons (the encounter_icons asset).
	static EncounterIcon _encIcons;
	public static EncounterIcon encIcons { get { return _encIcons ?? (_encIcons = UnityEngine.Resources.Load<EncounterIcon>("encounter_icons")); } }

	static Dictionary<T, string> Names<T>(Func<T, string> name)
	{
		var d = new Dictionary<T, string>();
		foreach (T v in Enum.GetValues(typeof(T))) if (!d.ContainsKey(v)) d[v] = name(v);
		return d;
	}
}

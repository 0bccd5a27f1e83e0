public static class LocalLang
{
	// The text of a string id; the id itself while no language table holds it.
	public static string findTextWithStringId(string stringId)
	{
		return stringId != null ? LanguageAsset.Instance.find(stringId) ?? stringId : null;
	}

	// The text of a string id, or the default when the table has none.
	public static string findTextWithStringId(string stringId, string def)
	{
		return stringId != null ? LanguageAsset.Instance.find(stringId) ?? def : def;
	}

	// A name made of several ids joined by the separator, each part translated.
	public static string findTextWithStringIdEx(string stringIds, string separator)
	{
		if (stringIds == null) return null;
		string[] parts = stringIds.Split(new[] { separator }, System.StringSplitOptions.None);
		for (int i = 0; i < parts.Length; i++) parts[i] = findTextWithStringId(parts[i]);
		return string.Join(separator, parts);
	}

	// The description text with {0} the action's power (a ratio as a percentage) and {1} its turns.
	public static string GetActionFormatedDescription(Saga.Database.Entities.Action action, string stringId)
	{
		string text = findTextWithStringId(stringId);
		if (action == null || action.Power == null || text == null) return text;
		string power = action.Power.isRatio ? UnityEngine.Mathf.RoundToInt(action.Power.fixedValue * 100) + "%" : action.Power.fixedValue.ToString();
		return ALTEVEL.Utils.ReplaceStrings(text, power, action.Turns);
	}
}

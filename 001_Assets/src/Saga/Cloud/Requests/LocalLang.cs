public static class LocalLang
{
	// The text of a string id; the id itself while no language table holds it.
	public static string findTextWithStringId(string stringId)
	{
		return stringId;
	}
}

public static class R
{
	static bool inputEnabled = true;

	// Cleared while a request runs or a popup blocks the screen (RInputEnabled, UnifiedRequest).
	public static bool InputEnabled
	{
		get { return inputEnabled; }
		set { inputEnabled = value; }
	}
}

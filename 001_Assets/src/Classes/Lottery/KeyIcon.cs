/*
 * Builds a key's icon name; for example, Bronze gives key_bronze.
 */
using Saga.Common;

public static class KeyIcon {

	public static string IconByMiscItemType(MiscItemKeyType type) {
		return "key_" + type.ToString().ToLower();
	}
}

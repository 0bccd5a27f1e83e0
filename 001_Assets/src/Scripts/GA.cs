/// <summary>
/// Logs gem-purchase analytics tagged "level_N": first-purchase only while the saved flag is unset
/// (setting it first), after-purchase whenever the saved purchase count is positive.
/// </summary>
public static class GA {

	public static void FirstPurchaseForGemsAndAfterGemsPurchase(string item, int gems) {
		string level = "level_" + AETopMenu.self.Info.level;
		if (!UserPrefs.GetBoolWithKey(UserPrefsKey.key_did_purchase_gems_this_level)) {
			UserPrefs.SetBoolWithKey(UserPrefsKey.key_did_purchase_gems_this_level, true);
			GoogleAnaliticsComponent.Instance.LogEvent("first_purchase_for_gems", level, item, gems);
		}
		if (UserPrefs.GetIntByKey(UserPrefsKey.key_gems_purchase_count) > 0) {
			GoogleAnaliticsComponent.Instance.LogEvent("after_gems_purchase", level, item, gems);
		}
	}
}

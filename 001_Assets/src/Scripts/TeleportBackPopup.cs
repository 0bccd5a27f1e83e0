/*
 * Offers a return to the dungeon floor the squad teleported out of, using the teleport record
 * stored in UserPrefs. Show fills the description and opens the popup. ButtonClick always hides
 * the popup, and only Go switches the started quest to the stored dungeon and loads the Adventures
 * scene.
 */
using UnityEngine;
using ALTEVEL;

// Offers to go back to the dungeon floor the squad teleported out of.
public class TeleportBackPopup : MonoBehaviour {

	public TMPro.TextMeshPro lb_desc;

	public static TeleportBackPopup self;

	AEPopup pop;

	void Awake(){
		self = this;
		pop = GetComponent<AEPopup>();
	}

	void OnDestroy(){
		self = null;
	}

	public void Show(){
		// The stored floor is shown one higher than saved: a stored floor of 2 with a floor count
		// of 5 reads as 3/5 after the dungeon's title.
		lb_desc.text = LocalLang.findTextWithStringId(UserPrefs.GetStringByKey(UserPrefsKey.key_dungeon_teleported_tid)) + " " +
			(UserPrefs.GetIntByKey(UserPrefsKey.key_dungeon_teleported_floor) + 1) + "/" + UserPrefs.GetIntByKey(UserPrefsKey.key_dungeon_teleported_floor_count);
		pop.Show();
	}

	public void ButtonClick(TeleportBackPopupButton.Action action){
		pop.Hide();
		// Cancel only closes the popup.
		if(action != TeleportBackPopupButton.Action.Go) return;
		string qid = UserPrefs.GetStringByKey(UserPrefsKey.key_dungeon_teleported_id);
		UserPrefs.SetStringWithKey(UserPrefsKey.key_started_quest_id, qid);
		UserPrefs.SetStringWithKey(UserPrefsKey.key_map_current_quest_id, qid);
		UserPrefs.SetBoolWithKey(UserPrefsKey.key_started_quest_is_dungeon, true);
		// The teleport id is removed once it has been copied into the started and current quest
		// keys.
		UserPrefs.RemoveKey(UserPrefsKey.key_dungeon_teleported_id);
		Utils.LoadLevelAsync("Adventures");
	}
}

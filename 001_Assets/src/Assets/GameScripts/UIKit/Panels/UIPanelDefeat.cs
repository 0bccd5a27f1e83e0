/*
 * Defeat dialog. Pressing next builds a Lost battle result for the current battle and clears the
 * saved started-quest key. It then loads the Map scene, or the scene named in the static
 * overrideNextSceneId when that is non-empty, passing the result to the scene change.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPanelDefeat : PanelDialog
{

  public Button buttonNext;
  public Image imageThumbnail;

  /// <summary>
  /// Static, so one value is shared by every instance; null or empty selects Map.
  /// </summary>
  public static string overrideNextSceneId = string.Empty;

  public override void OnOpenned()
  {
    base.OnOpenned();
    

    

    
  }

  public void OnButtonNextPressed() {

    Debug.LogError ("ON BUTTON NEXT PRESSED");
    OnBattleLost ();
	}

  private void OnBattleLost()
  {

    var result = new BattleResult();
    result.battleInfo = BattleController.Instance.battle;
    result.battleCompletionState = BattleCompletionState.Lost;

    UserPrefs.RemoveKey(UserPrefsKey.key_started_quest_id);

    if (string.IsNullOrEmpty(overrideNextSceneId))
    {
      SceneManager.sharedManager.changeSceneAsync("Map", result);
    } else
    {
      SceneManager.sharedManager.changeSceneAsync(overrideNextSceneId, result);
    }

  }

}

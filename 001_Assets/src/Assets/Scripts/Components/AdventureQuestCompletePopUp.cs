/*
 * Fills and opens the quest-reward popup. Show stores the rewards and resets the view to the list,
 * with the full item hidden. It writes the earned experience and the experience still needed for
 * the next level. It then reloads the list whose callbacks Awake set, and shows the popup.
 */
using UnityEngine;
using ALTEVEL;

// The rewards of a completed quest: the list, one item shown full on tap, and the experience earned.
public class AdventureQuestCompletePopUp : MonoBehaviour
{
	public static AdventureQuestCompletePopUp self;

	public AEScrollViewHandler scrollView;
	public AdventureQuestCompleteUIItem fullItem;
	public TMPro.TextMeshPro lb_exp_earn;
	public TMPro.TextMeshPro lb_exp_to_next_lvl;

	[HideInInspector]
	public AEPopup pop;

	InventoryItemInfoList rewards = new InventoryItemInfoList();

	void Awake ()
	{
		self = this;
		pop = GetComponent<AEPopup>();
		scrollView.del_ItemsCount = () => rewards.Count;
		scrollView.del_SetItemAtRow = (GameObject obj, int row) => obj.GetComponent<AdventureQuestCompleteUIItem>().SetItem(rewards[row], row);
	}

	void OnDestroy ()
	{
		self = null;
	}

	public void Show (RequestDungeonClaimRewards.Data data)
	{
		rewards = data.rewards;
		scrollView.gameObject.SetActive(true);
		fullItem.gameObject.SetActive(false);
		lb_exp_earn.transform.parent.gameObject.SetActive(true);
		lb_exp_to_next_lvl.transform.parent.gameObject.SetActive(true);
		lb_exp_earn.text = data.earnedExp.ToString();
		PlayerLevel level = AETopMenu.self.Info.GetCurrentLevelData();
		// The needed experience is the level's exp_max minus the current experience, for example
		// 500 - 320 = 180; with no level data the label is blank.
		lb_exp_to_next_lvl.text = level != null ? ((int)level.exp_max - AETopMenu.self.Info.experienceCurrent).ToString() : string.Empty;
		scrollView.ReloadData();
		pop.Show();
	}

	public void Hide ()
	{
		pop.Hide();
	}
}

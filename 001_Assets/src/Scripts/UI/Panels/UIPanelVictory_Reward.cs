/*
 * Fills one reward row of the victory panel. The item helper gets the icon, mask, count and
 * rarity, the texts get the title and description, and the row's CanvasGroup alpha drops to 0, so
 * the object needs a CanvasGroup.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPanelVictoryReward : MonoBehaviour
{
	public UIInventoryItemHelper helperItem;
	public Text textTitle;

	public Text textDescription;
	public Text textCount;

	public void init(Sprite thumbnail, Sprite alpha, Saga.Common.Rarity rarity, string title, string description, int count)
	{
		helperItem.init(thumbnail, alpha, count, rarity);
		textTitle.text = title;
		textDescription.text = description;
		this.GetComponent<CanvasGroup>().alpha = 0f;
	}
}

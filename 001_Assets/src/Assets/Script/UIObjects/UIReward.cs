/*
 * Shows one reward as the item's icon, searched for by name across all sprite managers, and its
 * item count as text.
 */
using UnityEngine;
using UnityEngine.UI;
using Saga.Database.Entities;

public class UIReward : MonoBehaviour {
	public Image imageIcon;
	public Text textCount;

	public void init(InventoryItemInfo item)
	{
		imageIcon.sprite = SpriteManager.findSpriteInAll(item.icon);
		textCount.text = item.itemCount.ToString();
	}
}

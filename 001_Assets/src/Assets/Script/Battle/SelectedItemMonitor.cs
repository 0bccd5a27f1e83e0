/*
 * Shows the selected battle item's icon, taken from the "consumables" sprite manager, on a button
 * and puts the original sprite back on deselection. Start stores that original sprite before
 * subscribing to BattleHandler's selection events, so a restore always has a sprite to return to.
 */
using UnityEngine;
using UnityEngine.UI;


public class SelectedItemMonitor : MonoBehaviour
{
	public Image buttonItemImage;
	[HideInInspector]
	public Sprite buttonItemImageSprite;

	void Start()
	{
		buttonItemImageSprite = buttonItemImage.sprite;
        BattleHandler.Instance.OnItemSelected += Instance_OnItemSelected;
        BattleHandler.Instance.OnItemDeselected += Instance_OnItemDeselected;
	}

    void Instance_OnItemDeselected(InventoryItemInfo item)
    {
		buttonItemImage.sprite = buttonItemImageSprite;
    }

    void Instance_OnItemSelected(InventoryItemInfo item)
    {
		buttonItemImage.sprite = SpriteManager.findManagerByName("consumables").findSpriteByName(item.icon, null);
    }
}

/*
 * One battle inventory slot that shows an item's icon, glow and stack count, and passes a tap to
 * BattleController. panel must be assigned before setItemInfo, because the icon sprite is looked
 * up through panel.spriteManager.
 */
using UnityEngine;
using Saga.Database.Entities;

public class BattleInventoryItem : MonoBehaviour {
	public SpriteRenderer spriteIcon;
	public SpriteRenderer spriteGlow;
	public SpriteRenderer spriteBack;
	public TMPro.TextMeshPro textMesh;

	public InventoryItemInfo itemInfo;
	[HideInInspector]
	public BattleInventoryPanel panel;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void setItemInfo(InventoryItemInfo newItemInfo) {
		itemInfo = newItemInfo;

		if(newItemInfo != null) {
			spriteIcon.sprite = panel.spriteManager.findSpriteByName(newItemInfo.icon);
			spriteGlow.enabled = true;
			spriteGlow.color = new Color (1, 1, 1, 0.5f);
			// The count shows only for stacks above one, so a single item shows no number.
			textMesh.text = newItemInfo.itemCount > 1 ? newItemInfo.itemCount.ToString() : string.Empty;
		} else {
			spriteIcon.sprite = null;
			spriteGlow.enabled = false;
			textMesh.text = string.Empty;
		}
	}

	/// <summary>
	/// A press brightens the glow to full alpha. A release sets it back to half alpha and selects
	/// the item. Empty slots ignore both.
	/// </summary>
	void OnTouchBegan(Vector2 touchPosition) {
		if(itemInfo != null) {
			spriteGlow.color = new Color (1, 1, 1, 1f);
		}
	}

	void OnTouchEnded(Vector2 touchPosition) {
		if(itemInfo != null) {
			spriteGlow.color = new Color (1, 1, 1, 0.5f);
            BattleController.Instance.SelectItem(itemInfo);
		}
	}
}

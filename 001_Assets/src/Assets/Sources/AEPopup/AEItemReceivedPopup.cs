/*
 * Fills and shows a received-item popup from an InventoryItemInfo. Two instances can be live, each
 * registered by its equip flag. ShowItem routes equipment to the equip instance when there is one.
 * The attached AEPopup does the showing and hiding, and Dismiss is the only button action handled.
 */
using UnityEngine;
using TMPro;
using ALTEVEL;

// The "receive_item" popup, and its twin "receive_equip_item" (equip = true) for equipment.
public class AEItemReceivedPopup : MonoBehaviour
{
	public bool equip;
	public SpriteRenderer icon;
	public tk2dBaseSprite rarity;
	public TextMeshPro lb_title;
	public TextMeshPro lb_desc;

	public static AEItemReceivedPopup self;
	public static AEItemReceivedPopup selfEquip;

	[HideInInspector]
	public AEPopup pop;

	void Awake ()
	{
		if (equip) selfEquip = this; else self = this;
		pop = GetComponent<AEPopup> ();
	}

	void OnDestroy ()
	{
		if (self == this) self = null;
		if (selfEquip == this) selfEquip = null;
	}

	public static void ShowItem (InventoryItemInfo item)
	{
		// Falls back to the plain popup when the item has no equipment info or no equip popup
		// exists, so the plain popup must be present.
		AEItemReceivedPopup p = (item.equippmentInfo != null && selfEquip != null) ? selfEquip : self;
		p.lb_title.text = Utils.GetItemTitle (item.name);
		// Equipment shows its description lines joined by " , "; other items show their localized
		// description.
		p.lb_desc.text = item.equippmentInfo != null ? string.Join (" , ", Utils.GetEquipmentDesc (item)) : LocalLang.findTextWithStringId (item.description);
		Utils.SetSplitSprite (p.icon, Utils.GetSpriteIconByItemType (item));
		Utils.SetRarity (p.rarity, item.itemType, item.rarity);
		p.pop.Show ();
	}

	public void ButtonClick (AEItemReceivedPopupButton.Action action)
	{
		switch (action) {
		case AEItemReceivedPopupButton.Action.Dismiss:
			pop.Hide ();
			break;
		}
	}
}

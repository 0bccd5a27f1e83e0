using UnityEngine;

public class SquadUsePotionItemUI : ALTEVEL.Button
{
	public SpriteRenderer icon;
	public TMPro.TextMeshPro lb_title;
	public TMPro.TextMeshPro lb_count;

	InventoryItemInfo item;

	public void SetItem (InventoryItemInfo item)
	{
		this.item = item;
		ALTEVEL.Utils.SetSplitSprite(icon, ALTEVEL.Utils.GetSpriteIconByItemType(item));
		lb_title.text = ALTEVEL.Utils.GetItemTitle(item.name);
		lb_count.text = item.itemCount.ToString();
	}

	protected override void OnClick ()
	{
		base.OnClick();
		SquadUsePotionPopUp.self.UseItem(item);
	}
}

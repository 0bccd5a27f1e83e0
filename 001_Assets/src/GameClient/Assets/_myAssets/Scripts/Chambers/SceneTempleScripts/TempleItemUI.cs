/*
 * One temple offer panel: SetData fills it from a table entry, and its Apply button buys the
 * offer. A free offer is applied at once, while a priced one asks for confirmation first.
 */
using System;
using UnityEngine;
using ALTEVEL;

public class TempleItemUI : MonoBehaviour 
{
	public enum Type
	{
		Resurrect,
		Clear,
		BuffLow,
		BuffHigh,
    }

	public tk2dBaseSprite icon;
	public TMPro.TextMeshPro lb_title;
	public TMPro.TextMeshPro lb_desc;
	public TMPro.TextMeshPro lb_price;
	public tk2dSprite icon_price;
    public ALTEVEL.Button bt_apply;
	public Type type; 

	private TempleDataItem item;

    public void SetData(TempleDataItem item)
    {
        this.item = item;

        icon.SetSprite(item.icon);
        lb_title.text = LocalLang.findTextWithStringId(item.name); 
        lb_desc.text = LocalLang.findTextWithStringId(item.desc);
        lb_price.text = item.cost.ToString();
        // The price icon sprite depends only on whether the offer is priced in gems.
        icon_price.SetSprite(item.costInGems ? "a024" : "a025");
    }

	public void ButtonClick(TempleItemUIButton.Action action)
	{
		switch (action) {
		case TempleItemUIButton.Action.Apply:
		{
			// A zero price skips confirmation, and the balance check passes for any non-negative
			// balance.
			if(item.cost == 0)
			{
				if((item.costInGems ? item.cost <= AETopMenuGems.self.Gems : item.cost <= AETopMenuGold.self.Gold) )
				{
					SceneTemple.self.ApplySkillOnSquad(item,type);
				}
				else{
					AENoFunds.self.Show(AENoFunds.Mode.Gems);
				}
			}
			else
			{
				// The balance is read again when the player confirms, not when Apply was pressed,
				// so spending in between is taken into account.
				PurchaseConfirmPopup.self.Show(item.costInGems ? PurchaseConfirmPopup.Currency.Gems : PurchaseConfirmPopup.Currency.Gold,item.cost.ToString(),(result) => {
				if(result)
				{
					if((item.costInGems ? item.cost <= AETopMenuGems.self.Gems : item.cost <= AETopMenuGold.self.Gold) )
					{
						SceneTemple.self.ApplySkillOnSquad(item,type);
					}
					else{
						AENoFunds.self.Show(AENoFunds.Mode.Gems);
					}
				}
				});
			}
		}
			break;
		default:
			break;
		}
	}
}

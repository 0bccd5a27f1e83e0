/*
 * Fills one row of the mercenary list and handles its buttons. SetUnit shows a unit's sprite, tier
 * badge, localized texts and both prices. ButtonClick is called by the MercenariesUIItemButton
 * descendants of the row; it either opens the buy_unit popup after a gem check or opens the unit
 * info view through SceneMercenaries.
 */
using UnityEngine;

public class MercenariesUIItem : MonoBehaviour {
	
	public SpriteRenderer icon;
	public SpriteRenderer tier;
	public TMPro.TextMeshPro unitName;
	public TMPro.TextMeshPro unitDesc;
	public TMPro.TextMeshPro unitPrice;
	public TMPro.TextMeshPro unitPriceMax;
	public TMPro.TextMeshPro bt_hire1;
	public TMPro.TextMeshPro bt_hire2;
	
	private MercenaryInfo unit;
	
	void Awake () {
		
		icon.sprite = null;
	}
	
	/// <summary>
	/// Called from SceneMercenaries.SetItemAtRow; the unit is kept so that ButtonClick acts on the
	/// unit the row currently shows.
	/// </summary>
	public void SetUnit(MercenaryInfo unit) {
		
		this.unit = unit;
		
		icon.sprite = SpriteManager.findManagerByNameOrAdd("characters").findSpriteByName(unit.Skin);
		
		SpriteSplit sprite = new SpriteSplit();
		// The badge name comes from the tier's integer value, e.g. a Tier that casts to 3 uses
		// tier_3.
		SpriteManager.findManagerByNameOrAdd("tiers").findSpriteAndMaskByName("tier_" + (int)unit.Tier, out sprite.rgb, out sprite.a);
		ALTEVEL.Utils.SetSplitSprite (tier, sprite);
		
		unitName.text = LocalLang.findTextWithStringId(unit.Name);
		unitDesc.text = LocalLang.findTextWithStringId(unit.catchPhraseId);
		
		unitPrice.text = unit.unitPrice.ToString();
		unitPriceMax.text = unit.unitPriceMax.ToString();
		
		bt_hire1.text = ALTEVEL.Utils.ReplaceStrings(LocalLang.findTextWithStringId("shop_unit_bt_hire1"), new object[] { 1 });
		bt_hire2.text = ALTEVEL.Utils.ReplaceStrings(LocalLang.findTextWithStringId("shop_unit_bt_hire1"), new object[] { AETopMenu.self.Info.highestUnitLevel });
	}
	
	public void ButtonClick(MercenariesUIItemButton.Action action) {
		
		switch(action) {
			
			case MercenariesUIItemButton.Action.Hire:
			case MercenariesUIItemButton.Action.HireMaxLvl: {
				
				bool maxLvl = action == MercenariesUIItemButton.Action.HireMaxLvl;
				
				// Hire checks unitPrice and HireMaxLvl checks unitPriceMax against the current
				// gems; only when the unit is affordable is the choice stored on SceneMercenaries,
				// where the buy_unit popup reads it.
				if((maxLvl ? unit.unitPriceMax : unit.unitPrice) <= AETopMenuGems.self.Gems) {
					
					SceneMercenaries.self.SelectedUnit = unit;
					SceneMercenaries.self.SelectedUnitWithMaxLvl = maxLvl;
					
					AEPopup.GetPopUpByID("buy_unit").Show();
				}
				else {
					
					AENoFunds.self.Show(AENoFunds.Mode.Gems);
				}
				
				break;
			}
			case MercenariesUIItemButton.Action.UnitInfo: {
				SceneUnitInfo.unitSelected = unit;
				SceneMercenaries.self.SelectedUnit = unit;
				SceneMercenaries.self.ShowUnitInfo(true);
				
				break;
			}
		}
	}
}

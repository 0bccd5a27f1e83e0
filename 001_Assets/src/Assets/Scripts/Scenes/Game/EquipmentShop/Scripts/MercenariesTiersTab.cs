/*
 * Builds the row of eight tier buttons at Start. The sample button is reused for tier 1 and cloned
 * for the rest, and each button gets its tier sprite and ShowTier action. Seven separator bars are
 * placed between neighbouring buttons.
 */
using UnityEngine;

public class MercenariesTiersTab : MonoBehaviour {
	
	public MercenariesButton bt_sample;
	public Transform bar_sample;
	
	private float step = 2.75f;
	
	void Start () {
		
		for (int i = 0; i < 8; i++) {
			
			MercenariesButton bt = i == 0 ? bt_sample : (MercenariesButton)Instantiate(bt_sample);
			bt.transform.parent = bt_sample.transform.parent;
			// Buttons are spaced by step and centred on zero: i = 0 gives -3.5 × 2.75 = -9.625,
			// and i = 7 gives +9.625.
			bt.transform.localPosition = new Vector3(-3.5f * step + (i * step), -0.002f, -0.001f);
			bt.GetComponent<tk2dSlicedSprite>().dimensions = new Vector2(66f, 66f);
			
			SpriteSplit sprite = new SpriteSplit();
			SpriteManager.findManagerByNameOrAdd("tiers").findSpriteAndMaskByName("tier_" + (i + 1), out sprite.rgb, out sprite.a);
			ALTEVEL.Utils.SetSplitSprite (bt.transform.GetChild(0).GetComponent<SpriteRenderer>(), sprite);
			
			switch(i) {
				case 0: bt.action = MercenariesButton.Action.ShowTier1; break;
				case 1: bt.action = MercenariesButton.Action.ShowTier2; break;
				case 2: bt.action = MercenariesButton.Action.ShowTier3; break;
				case 3: bt.action = MercenariesButton.Action.ShowTier4; break;
				case 4: bt.action = MercenariesButton.Action.ShowTier5; break;
				case 5: bt.action = MercenariesButton.Action.ShowTier6; break;
				case 6: bt.action = MercenariesButton.Action.ShowTier7; break;
				case 7: bt.action = MercenariesButton.Action.ShowTier8; break;
			}
			
			if(i < 7) {
				
				Transform bar = i == 0 ? bar_sample : (Transform)Instantiate(bar_sample);
				bar.parent = bar_sample.parent;
				
				// Each bar sits halfway between button i and button i + 1, e.g. i = 0 gives -8.25,
				// midway between -9.625 and -6.875.
				bar.localPosition = new Vector3(-3f * step + (i * step), 0.03f, -0.002f);
			}
		}
	}
}

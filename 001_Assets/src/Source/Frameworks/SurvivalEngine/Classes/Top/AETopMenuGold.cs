/*
 * Holds the gold count shown in the top bar and animates changes to it. UpdateGold and AddGold set
 * Gold and retarget the label, and can also show a floating "+n" or "-n" label through
 * anim_change_val. AddGoldAnimated does the same but with positions supplied by the caller.
 */
using UnityEngine;

using ALTEVEL;

public class AETopMenuGold : MonoBehaviour 
{
	public TMPro.TextMeshPro goldQuantity;
	public TMPro.TextMeshPro lb_anim_change;
	public tk2dBaseSprite icon_anim_change;
	public Vector3 pos_anim_top;
	public Vector3 pos_anim_bottom;
	
	public static AETopMenuGold self;
	
	public int Gold { get; private set; }
	
	public static readonly float animTime = 1f;
	
	void Awake () 
	{
		self = this;
		
		Gold = 0;
		goldQuantity.text = Utils.ShortNumber( Gold );
		
		lb_anim_change.color = Color.clear;
		icon_anim_change.color = Color.clear;
	}
	
	void OnDestroy () 
	{ 
		self = null; 
	}

	void anim_change_val (int newVal, Vector3 bottom, Vector3 top)
	{
		// A change of 25 shows "+25" rising from bottom to top, while -25 shows "-25" falling from
		// top to bottom. The label and icon fade out over the second half of the 1 s animation.
		lb_anim_change.text = newVal >= 0 ? "+" + newVal : newVal.ToString();
		lb_anim_change.color = Color.white;
		icon_anim_change.color = Color.white;

		lb_anim_change.transform.localPosition = newVal >= 0 ? bottom : top;
		Tween.Create (lb_anim_change.transform, TweenParam.Position, animTime).RangeEnd (newVal >= 0 ? top : bottom).LerpMode (TweenMode.Smooth).Start ();

		Tween.Create (lb_anim_change.transform, TweenParam.TextMeshProColor, animTime * 0.5f).Delayed (animTime * 0.5f).RangeEnd (Color.clear).LerpMode (TweenMode.Smooth).Start ();
		Tween.Create (icon_anim_change.transform, TweenParam.tk2dSpriteColor, animTime * 0.5f).Delayed (animTime * 0.5f).RangeEnd (Color.clear).LerpMode (TweenMode.Smooth).Start ();
	}
		
	public void AddGoldAnimated (int addGold, Vector3 bottom, Vector3 top)
	{
		// A zero change skips both the floating label and the count update.
		if ( addGold != 0 ) {
			anim_change_val (addGold, bottom, top);

			Gold += addGold;

			if (goldQuantity != null) Utils.AnimateLabelNumberText( goldQuantity, int.Parse( goldQuantity.text ), Gold, 0.4f );
		}
	}
	
	public void AddGold( int addGold, bool animated = false )
	{
		UpdateGold( Gold + addGold, animated );
	}
	
	public void UpdateGold( int gold, bool animated = false )
	{
		// An unchanged value returns early, so AddGold(0) does nothing.
		if ( Gold == gold ) return;

		if ( animated ) {
			anim_change_val (gold - Gold, pos_anim_bottom, pos_anim_top);
		}
		
		var v = gold;

		Gold = gold;

		if (goldQuantity != null) Utils.AnimateLabelNumberText( goldQuantity, v, gold, 0.4f );
	}
}

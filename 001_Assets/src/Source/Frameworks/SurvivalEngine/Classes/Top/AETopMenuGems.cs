/*
 * Holds the player's gem count shown in the top menu and animates changes to it. UpdateGems is the
 * main setter: it ignores an unchanged value, can play a floating plus-or-minus indicator, and
 * rolls the label from the old number to the new one. AddGems passes a delta through UpdateGems.
 * AddGemsAnimated changes the count directly and always plays the indicator between positions the
 * caller gives. The count starts at zero in Awake.
 */
using UnityEngine;

public class AETopMenuGems : MonoBehaviour
{
    public tk2dBaseSprite icon;
    public TMPro.TextMeshPro lb_gems_count;
    public TMPro.TextMeshPro lb_anim_change;
    public tk2dBaseSprite icon_anim_change;
    public Vector3 pos_anim_top;
    public Vector3 pos_anim_bottom;

    public static AETopMenuGems self;

    /// <summary>
    /// Indicator length in seconds: the indicator moves for the full time and fades out over the
    /// second half.
    /// </summary>
    public static readonly float animTime = 1.0f;

    public int Gems { get; private set; }

    void Awake()
    {
        self = this;

        Gems = 0;
        lb_gems_count.text = Gems.ToString();

        lb_anim_change.color = Color.clear;
        icon_anim_change.color = Color.clear;
    }

    void OnDestroy()
    {
        self = null;
    }

    void anim_change_val( int newVal, Vector3 pos1, Vector3 pos2 )
    {
        // Non-negative values get an explicit plus, so 5 shows "+5" and -3 shows "-3".
        lb_anim_change.text = newVal >= 0 ? "+" + newVal : newVal.ToString();
        lb_anim_change.color = Color.white;
        icon_anim_change.color = Color.white;

        // Gains travel from pos1 to pos2 and losses from pos2 to pos1. UpdateGems passes bottom
        // then top, so gains rise and losses fall.
        lb_anim_change.transform.localPosition = newVal >= 0 ? pos1 : pos2;
        ALTEVEL.Tween.Create( lb_anim_change.transform, ALTEVEL.TweenParam.Position, animTime ).RangeEnd( newVal >= 0 ? pos2 : pos1 ).LerpMode( ALTEVEL.TweenMode.Smooth ).Start();

        // Both fades start at half the time and last the other half, so the indicator is fully
        // clear at animTime.
        ALTEVEL.Tween.Create( lb_anim_change.transform, ALTEVEL.TweenParam.TextMeshProColor, animTime * 0.5f ).Delayed( animTime * 0.5f ).RangeEnd( Color.clear ).LerpMode( ALTEVEL.TweenMode.Smooth ).Start();
        ALTEVEL.Tween.Create( icon_anim_change.transform, ALTEVEL.TweenParam.tk2dSpriteColor, animTime * 0.5f ).Delayed( animTime * 0.5f ).RangeEnd( Color.clear ).LerpMode( ALTEVEL.TweenMode.Smooth ).Start();
    }

    public void AddGemsAnimated( int addGold, Vector3 bottom, Vector3 top )
    {
        // A zero delta does nothing, not even the indicator.
        if ( addGold != 0 ) {
            anim_change_val( addGold, bottom, top );

            var v = Gems;
            Gems = Gems + addGold;
            // v keeps the previous count, so the label counts up or down from it to the new total
            // over 0.4 seconds.
            ALTEVEL.Utils.AnimateLabelNumberText( lb_gems_count, v, Gems, 0.4f );
        }
    }

    public void AddGems( int addGems, bool animated = false )
    {
        if ( addGems != 0 ) {
            UpdateGems( Gems + addGems, animated );
        }
    }

    public void UpdateGems( int gems, bool animated = false )
    {
        if ( Gems == gems )
            return;

        var oldValue = Gems;

        if ( animated ) {
            // The indicator shows the difference: going from 120 to 100 shows "-20".
            anim_change_val( gems - Gems, pos_anim_bottom, pos_anim_top );
        }

        Gems = gems;
        
        if (lb_gems_count != null)
            ALTEVEL.Utils.AnimateLabelNumberText( lb_gems_count, oldValue, Gems, 0.4f );
    }
}

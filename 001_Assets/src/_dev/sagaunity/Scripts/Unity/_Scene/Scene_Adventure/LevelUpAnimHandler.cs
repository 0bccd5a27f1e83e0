/*
 * Shows the level-up animation as a lazily created singleton under the camera's overAll object.
 * Play sets the level text and the callback, shows the object and starts the animation without
 * looping. A tap hides it and runs the callback.
 */
using UnityEngine;
using TMPro;

// The player's level-up animation over everything; a tap dismisses it and calls back.
public class LevelUpAnimHandler : ALTEVEL.Button
{
    public SkeletonAnimation spine_anim;
    public TextMeshPro lb_level;

    ALTEVEL.voidEmpty onComplete;

    static LevelUpAnimHandler instance;
    public static LevelUpAnimHandler Instance
    {
        get
        {
            if( instance == null )
            {
                // On first access it is made from the level_up_anim prefab and kept hidden;
                // Destroy clears the field, so the next access makes a new one.
                instance = ( Instantiate( Resources.Load( "level_up_anim" ) ) as GameObject ).GetComponent<LevelUpAnimHandler>();
                instance.transform.parent = CameraManager.self.overAll.transform;
                instance.transform.localPosition = Vector3.zero;
                instance.gameObject.SetActive( false );
            }
            return instance;
        }
    }

    public static void Destroy()
    {
        if( instance != null )
        {
            GameObject.Destroy( instance.gameObject );
            instance = null;
        }
    }

    public void Play( int level, ALTEVEL.voidEmpty onComplete )
    {
        this.onComplete = onComplete;
        lb_level.text = level.ToString();
        gameObject.SetActive( true );
        spine_anim.loop = false;
        spine_anim.AnimationName = "level_up";
    }

    protected override void OnClick()
    {
        base.OnClick();
        // Hiding comes before the callback, so a callback that calls Play again leaves the
        // animation shown.
        gameObject.SetActive( false );
        if( onComplete != null ) onComplete();
    }
}

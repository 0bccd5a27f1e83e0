using UnityEngine;
using TMPro;

// The new rank's badge over everything; a tap dismisses it and calls del_OnFinished.
public class RankUpAnimHandler : ALTEVEL.Button
{
    public SkeletonAnimation spine_anim;
    public tk2dSprite icon;
    public TextMeshPro lb_title;

    public ALTEVEL.voidEmpty del_OnFinished;

    static RankUpAnimHandler instance;
    public static RankUpAnimHandler Instance
    {
        get
        {
            if( instance == null )
            {
                instance = ( Instantiate( Resources.Load( "rank_up_anim" ) ) as GameObject ).GetComponent<RankUpAnimHandler>();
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

    public void Show( Ranking.Rank rank )
    {
        icon.SetSprite( rank.icon );
        lb_title.text = LocalLang.findTextWithStringId( rank.title );
        gameObject.SetActive( true );
        spine_anim.loop = false;
        spine_anim.AnimationName = "rank_up";
    }

    protected override void OnClick()
    {
        base.OnClick();
        gameObject.SetActive( false );
        if( del_OnFinished != null ) del_OnFinished();
    }
}

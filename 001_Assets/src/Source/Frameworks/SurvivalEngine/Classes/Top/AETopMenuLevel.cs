/*
 * Shows the squad level text, the rank icon and an experience bar drawn by a tk2dUIMask whose
 * width is resized by a coroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using ALTEVEL;

public class AETopMenuLevel : MonoBehaviour 
{
	public TMPro.TextMeshPro lb_level;
    public tk2dUIMask mask;
    public tk2dBaseSprite rank;

    public static AETopMenuLevel self;

    void Awake () 
    {
        self = this;
    }

    void OnDestroy () 
    { 
        self = null; 
    }

    IEnumerator coUpdateMask (float val2)
    {
        Vector2 size;
        float val1 = mask.size.x;
        float step = 0;

        while (step != 1)
        {
            // step grows by twice the frame time, so the resize takes about 0.5 s. Clamp01 makes
            // step land exactly on 1 so the loop ends.
            step = Mathf.Clamp01( step + Time.deltaTime * 2.0f );
            size = mask.size;
            size.x = Mathf.Lerp( val1, val2, step );
            mask.size = size;
            mask.Build();
            yield return new WaitForEndOfFrame();
        }
    }

    public void UpdateData ()
    {
        // Skipped while the object is inactive, since Unity cannot start a coroutine on an
        // inactive object.
        if ( gameObject.activeSelf ) {
            lb_level.text = LocalLang.findTextWithStringId("squad_lvl") + " " + AETopMenu.self.Info.level;

            rank.SetSprite (Ranking.CurrentRank.icon);

            // The target width runs from 8.56 at zero progress down to 0 at full progress. For
            // example, progress 0.25 gives 6.42.
            StartCoroutine( coUpdateMask( Mathf.Lerp( 8.56f, 0.0f, AETopMenu.self.Info.GetCurrentLevelData().LevelProgress( AETopMenu.self.Info.experienceCurrent ) ) ) );
        }
    }
}

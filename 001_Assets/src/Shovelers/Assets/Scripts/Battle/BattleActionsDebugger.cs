/*
 * Lists battle actions reported by BattleHandler as fading on-screen labels. OnActionPerformed
 * queues an entry with a countdown, Update lowers it each frame and drops expired entries, and
 * OnGUI draws the remaining ones.
 */
using UnityEngine;
using System.Collections.Generic;
using Saga;
using Saga.Common;

public class BattleActionsDebugger : MonoBehaviour {
	public float timeToShow = 2;
	public float timeToFade = 1;

	private List<ActionInfo> actions = new List<ActionInfo>();

	// Use this for initialization
	void Start () {
		BattleHandler.Instance.OnActionPerformed += OnActionPerformed;
	}

	void OnActionPerformed(BattleSlotBase caster, BattleSlotBase target, Saga.Database.Entities.Action action, SkillPerformFlag flag, float power) {
		ActionInfo info = new ActionInfo();
		info.action = action;
		info.caster = caster;
		info.target = target;
		info.flag = flag;
		info.power = power;
		// With the defaults 2 and 1 this starts at 3; OnGUI keeps the label opaque until 1 second
		// remains, then fades its alpha linearly to 0.
		info.elapsedTime = timeToShow + timeToFade;
		info.color = Color.white;
		if( caster != null && caster.Relation == Relation.Opponent ) {
			info.color = Color.red;
		}
		actions.Add( info );
	}
	
	// Update is called once per frame
	void Update () {
		// Iterates a copy so that entries can be removed from the field during the loop.
		List<ActionInfo> actions = new List<ActionInfo>( this.actions );
		foreach( ActionInfo info in actions ) {
			info.elapsedTime -= Time.deltaTime;
			if( info.elapsedTime <= 0 ) {
				this.actions.Remove( info );
			}
		}
	}
	
	void OnGUI () {
		List<ActionInfo> actions = new List<ActionInfo>( this.actions );
		int count = actions.Count;

		int i = 0;
		foreach( ActionInfo info in actions ) {
			GUI.color = new Color( info.color.r, info.color.g, info.color.b, (info.elapsedTime > timeToShow)?1:Mathf.Clamp01(info.elapsedTime / timeToFade ) );
			// Labels stack upward from mid-screen: with 3 entries the first sits 120 pixels above
			// centre and the last 40.
			GUI.Label( new Rect( 10, Screen.height/2 + (i - count) * 40, Screen.width-20, 40 ), (info.caster!=null?info.caster.Title + " ":"") + info.action.Title + (info.target!=null?info.target.Title + " ":""));
			++i;
		}
	}
}

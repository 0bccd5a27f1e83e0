using UnityEngine;

public class BattleSkill : MonoBehaviour {

	public BattleSlotBase unit;
	public SkillInfo Skill {get; set;}
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}

/*
 * Trap popup reached through the static self. Show fills the skill name, description and icon,
 * plus the affected unit's icon when there is one, then opens the popup.
 */
using UnityEngine;
using ALTEVEL;

public class AdventureTrapPopUp : MonoBehaviour
{
	public static AdventureTrapPopUp self;
	private AEPopup pop;
	
	public TMPro.TextMeshPro lb_skill_name;
	public TMPro.TextMeshPro lb_skill_desc;
	
	public SpriteRenderer skill_icon;
	public SpriteRenderer unit_icon;
	
	
	private void Awake ()
	{
		self = this;
	}
	
	private void OnDestroy ()
	{
		self = null;
	}
	
	private void Start ()
	{
		pop = GetComponent<AEPopup>();
	}
	
	private static voidEmpty nh;
	public void Show(BattleSlotBase bsb, SkillInfo skill)
	{
		Utils.print ("TRAP EFFECT : " + skill.ToJSON.ToString());
		lb_skill_name.text = Utils.GetItemTitle( skill.Name );
		lb_skill_desc.text = Utils.GetItemTitle( skill.Description );
		skill_icon.sprite = SpriteManager.findManagerByNameOrAdd ("skills").findSpriteByName(skill.Icon);
		
		// With no unit, unit_icon keeps whatever sprite it already had.
		if(bsb != null)
		{
			Utils.print ("TRAP UNIT : " + bsb.Entity.ToJSON.ToString());
			unit_icon.sprite = SpriteManager.findManagerByNameOrAdd ("characters").findSpriteByName(bsb.Entity.Skin);
		}
		
		pop.Show();
		
		// Runs only until the preference flag is set. Half a second later it sets the flag, shows
		// the trap tooltip anchored on this popup, and hides that tooltip when the popup closes.
		if(!UserPrefs.GetBoolWithKey( UserPrefsKey.key_tooltip_trap ))
		{
			TweenEngine.Instance.InvokeDelayed(delegate {
				UserPrefs.SetBoolWithKey( UserPrefsKey.key_tooltip_trap, true );
				
				pop.OnDidHide += delegate {
					Tooltip.FindByID ("trap").Hide ();
				};
	
				TutorialBehaviour.self.ShowTrapToolTip (transform);
				
				return false;
			}, 0.5f);
		}
	}
}

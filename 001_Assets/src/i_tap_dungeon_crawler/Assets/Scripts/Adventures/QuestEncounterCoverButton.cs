/*
 * Acts as the tappable cover over one encounter cell, revealing or blocking it and driving the
 * game-state changes that follow. The State setter does most of the work: it changes the cover's
 * look, updates the encounter's status, grants experience, and opens or blocks neighbouring cells
 * through SceneAdventures. OnClick asks the scene whether the cell may open; if it may, it records
 * the click so a later Discovered reveal cracks and fades the cover before calling
 * OnOpenEncounterFinish. Without a click, that finish step runs at once. The finish step hides the
 * cover and plays the reveal for the encounter type, including the door and floor-cleared popup or
 * the chained trap explosion.
 */
using Saga.Common;

public class QuestEncounterCoverButton : ALTEVEL.Button 
{	
	public enum Status
	{
		Default,
		Discovered,
		Blocked,
		Clickable
	}

	public UnityEngine.GameObject icon_blocked;
	public UnityEngine.ParticleSystem ps_door_glow_sample;
	public UnityEngine.ParticleSystem ps_trap_explosion_sample;
	public UnityEngine.GameObject[] crack_samples;
	public tk2dBaseSprite glow;
	[UnityEngine.HideInInspector]
	public QuestEncounterUI encUI;

	/// <summary>
	/// Shared by all covers and set in OnClick to the last cover whose open request succeeded.
	/// </summary>
	public static QuestEncounterCoverButton current;

	public Status status;

	/// <summary>
	/// Set only in OnClick. It decides whether a Discovered reveal is animated and whether a wall
	/// triggers CheckKeyAndClaim.
	/// </summary>
	private bool clicked;
	private UnityEngine.ParticleSystem ps_crack;
	/// <summary>
	/// Captured before the delayed door callback so that floor_cleared_on_did_hide can award the
	/// same amount later.
	/// </summary>
	private int floorExp;

	public Status State {

		get{ return status;  }

		set
		{
			switch(value)
			{
				// The pop-in runs only while the icon is hidden, so repeated Blocked assignments
				// don't replay it. The icon scales from 0.5 to 1.2 over 0.2s, then back to 1 after
				// a 0.2s delay, while fading in over 0.3s.
				case Status.Blocked :
					Active = false;
					if(!icon_blocked.activeSelf)
					{
						icon_blocked.SetActive(true);
						icon_blocked.GetComponent<tk2dBaseSprite>().color = UnityEngine.Color.clear;
						icon_blocked.transform.localScale = UnityEngine.Vector3.one * 0.5f;

						ALTEVEL.Tween.Create(icon_blocked.transform, ALTEVEL.TweenParam.Scale, 0.2f).RangeEnd(UnityEngine.Vector3.one * 1.2f).Start();
						ALTEVEL.Tween.Create(icon_blocked.transform, ALTEVEL.TweenParam.Scale, 0.1f).Range(UnityEngine.Vector3.one * 1.2f, UnityEngine.Vector3.one).Delayed(0.2f).Start();
						ALTEVEL.Tween.Create(icon_blocked.transform, ALTEVEL.TweenParam.tk2dSpriteColor, 0.3f).RangeEnd(UnityEngine.Color.white).Start();
						ALTEVEL.Tween.Create(trans, ALTEVEL.TweenParam.tk2dSpriteColor, animTime).RangeEnd(UnityEngine.Color.white).LerpMode(ALTEVEL.TweenMode.Smooth).Start();
					}
					status = value;
				break;

				case Status.Default :

					// The grey 0.4 tint is applied only when no neighbouring discovered monster
					// touches this cell. Otherwise the icon and colour are left as they are.
					if(!SceneAdventures.self.HasTangentDiscoveredMonsterEncounter(encUI.Encounter))
					{
						icon_blocked.SetActive(false);
						ALTEVEL.Tween.Create(trans, ALTEVEL.TweenParam.tk2dSpriteColor, animTime).RangeEnd(new UnityEngine.Color(0.4f, 0.4f, 0.4f)).LerpMode(ALTEVEL.TweenMode.Smooth).Start();
					}

					Active = false;
					status = value;
				break;

				case Status.Discovered :
					status = value;

					Active = false;
					icon_blocked.SetActive(false);
					encUI.Active = true;

					// Experience is granted only if the encounter already held its key before this
					// reveal, because the status is reassigned just below.
					if(encUI.Encounter.status == QuestStatus.KeyReceived)
					{
						SceneAdventures.self.AddExperience((int)encUI.Encounter.experience , encUI.Encounter.Id);
					}

					// Walls are claimed immediately. Other types move to KeyReceived unless they
					// are already claimed.
					if(encUI.Encounter.EncounterType == EncounterType.Wall)
					{
						encUI.Encounter.status = QuestStatus.CellClaimed;
						if(clicked) SceneAdventures.self.CheckKeyAndClaim();
					}
					else if(encUI.Encounter.status != QuestStatus.CellClaimed)
					{
						encUI.Encounter.status = QuestStatus.KeyReceived;
					}				

					// Input stays off for a non-immune trap until the claimed-trap branch of
					// OnOpenEncounterFinish turns it back on.
					if(encUI.Encounter.EncounterType == EncounterType.Trap && !AETopMenu.self.Info.trapImmune)
					{
						R.InputEnabled = false;
					}

					// An unclaimed special cell blocks its neighbours; every other outcome makes
					// them clickable.
					if(encUI.Encounter.EncounterType == EncounterType.Special && encUI.Encounter.status != QuestStatus.CellClaimed)
					{
						SceneAdventures.self.BlockTangentEncounters(encUI.Encounter);
					}
					else
					{
						SceneAdventures.self.MakeClickableTangentEncounters(encUI.Encounter);
					}

					if(clicked) 
					{
						if(ps_crack != null) ps_crack.Play();
						ALTEVEL.Tween.Create(trans, ALTEVEL.TweenParam.tk2dSpriteColor, animTime).RangeEnd(UnityEngine.Color.clear).LerpMode(ALTEVEL.TweenMode.Smooth).Delayed(0.2f).SetOnFinish(OnOpenEncounterFinish).Start();
						// The shake and the 0.2s-delayed fade run together, and
						// OnOpenEncounterFinish fires when the fade ends.
						ALTEVEL.Utils.ShakeTransform(trans, UnityEngine.Random.insideUnitCircle.normalized * 0.3f, 0.1f, 3);
					}
					else
					{
						OnOpenEncounterFinish(null);
					}

				break;
				
				case Status.Clickable :
					// Clickable never overrides Blocked, so a blocked cover stays inactive.
					if(status != Status.Blocked)
					{
						Active = true;
						icon_blocked.SetActive(false);
						ALTEVEL.Tween.Create(trans, ALTEVEL.TweenParam.tk2dSpriteColor, 0.5f).RangeEnd(UnityEngine.Color.white).LerpMode(ALTEVEL.TweenMode.Smooth).Start();
						status = value;
					}		
				break;
			}
		}
	}

	static float animTime = 0.15f;

	protected override void Awake()
	{
		base.Awake();

		icon_blocked.SetActive(false);
		glow.gameObject.SetActive(false);
	}

	protected override void OnClick()
	{
		base.OnClick();

		// The current State is passed along so the scene can refuse blocked or non-clickable
		// cells.
		if(SceneAdventures.self.OpenEncounter(encUI.Encounter, State))
		{
			clicked = true;
			current = this;
			AESoundManager.Instance.PlaySFX("tile_tap", false, 0f);

			if(!SceneAdventures.self.IsSquadAlive)
			{
				AEPopup.GetPopUpByID("defeat").Show();
			}
			else
			{
				SceneAdventures.self.ButtonClick(AdventuresButton.Action.Explore);
			}
		}
		else
		{
			AESoundManager.Instance.PlaySFX("tile_blocked", false, 0f);
		}
	}

	void OnOpenEncounterFinish(ALTEVEL.Tween tween)
	{
		// Wall cells show no icon after reveal.
		encUI.icon.GetComponent<UnityEngine.Renderer>().enabled = encUI.Encounter.EncounterType != EncounterType.Wall;
		gameObject.SetActive(false);

		// Chest icons sit slightly further forward, at z -1.3 instead of -1.
		encUI.icon.transform.localPosition = new UnityEngine.Vector3(0, 0, encUI.Encounter.EncounterType == EncounterType.Chest ? -1.3f : -1);

		switch(encUI.Encounter.EncounterType)
		{
			case EncounterType.Special :
				if(encUI.Encounter.status == QuestStatus.CellClaimed)
				{
					// The door sequence runs only for a mandatory cell on a dungeon floor that
					// isn't the last one.
					if(SceneAdventures.self.isDungeon && !SceneAdventures.self.LastFloor && encUI.Encounter.isMandatory)
					{
						floorExp = SceneAdventures.self.infoDungeon.floorExperience;
						encUI.icon.GetComponent<UnityEngine.Renderer>().enabled = true;
						encUI.icon.Play("enc_open_door");

						
						// Polled every 0.04s; the callback returns true while the door animation
						// still plays and false once its one-time work is done.
						ALTEVEL.TweenEngine.Instance.InvokeDelayed(()=>
						{
							if(!encUI.icon.Playing)
							{
								if(floorExp != 0)
								{
									// Example: exp_max 100, current 80, floorExp 50 gives missing
									// 20. Since 20 < 50 and the player is below max level, the
									// next level's exp_max of 150 yields 150 - (50 - 20) = 120
									// left after the level-up.
									int missingExp = AETopMenu.self.Info.GetCurrentLevelData().exp_max - AETopMenu.self.Info.experienceCurrent;
									if(AETopMenu.self.Info.level != AETopMenu.self.Info.level_max && missingExp < floorExp)
									{
										missingExp = AETopMenu.self.Info.playerLvlData.GetItemByLevel(AETopMenu.self.Info.level + 1).exp_max - (floorExp - missingExp);
									}

									SceneAdventures.self.lb_floor_clear_exp_earned.text = floorExp.ToString();
									SceneAdventures.self.lb_floor_clear_exp_to_next_lvl.text = missingExp.ToString();
									// The handler removes itself when the popup hides.
									AEPopup.GetPopUpByID("floor_cleared").OnDidHide += floor_cleared_on_did_hide;
									AEPopup.GetPopUpByID("floor_cleared").Show();
								}

								UnityEngine.ParticleSystem ps = UnityEngine.Object.Instantiate(ps_door_glow_sample) as UnityEngine.ParticleSystem;
								ps.transform.parent = trans.parent;
								// The glow is placed 3.11 units above the cover, in the cover's
								// parent.
								ps.transform.localPosition = trans.localPosition + new UnityEngine.Vector3(0, 3.11f, -1);
								ps.Play();

								return false;
							}
							else return true;
						}, 0.04f, 0.04f);
					}
					else
					{
						encUI.RefreshIconSprite();
					}
				}
				else
				{
					AESoundManager.Instance.PlaySFX(encUI.Encounter.isMandatory ? "tile_skull_boss" : "tile_skull", false, 0f);
					encUI.icon.Play(encUI.Encounter.isMandatory ? "enc_open_boss" : "enc_open_monster");
				}
			break;
			case EncounterType.Trap :
				if(encUI.Encounter.status == QuestStatus.CellClaimed)
				{
					encUI.RefreshIconSprite();
					R.InputEnabled = true;
				}
				else 
				{
					// Trap timeline: after 0.25s the immunity effect, trap animation and sound
					// start. The camera shakes 0.65s later and the explosion spawns 0.75s later.
					// Once the animation stops, polled every 0.1s, Autoclick follows after 60% of
					// the explosion duration.
					ALTEVEL.TweenEngine.Instance.InvokeDelayed(()=>{				
					
						if(AETopMenu.self.Info.trapImmune)
						{
							SceneAdventures.self.AnimateTrapImmunity(encUI.transform);
						}

						ALTEVEL.TweenEngine.Instance.InvokeDelayed(()=>
						{
							ALTEVEL.Utils.ShakeTransform(SceneAdventures.self.camMain.transform, UnityEngine.Random.insideUnitCircle.normalized * 0.65f, 0.3f, 5);
							return false;
						}, 0.65f);

						encUI.icon.Play("enc_open_trap");
						AESoundManager.Instance.PlaySFX("tile_trap", false, 0f);

						ALTEVEL.TweenEngine.Instance.InvokeDelayed(()=>{				
									if(!encUI.icon.Playing)
									{
										ALTEVEL.TweenEngine.Instance.InvokeDelayed(()=>
										{
											encUI.Autoclick();
											return false;
										}, ps_trap_explosion_sample.duration * 0.6f);

										return false;
									}
									else return true;
								}, 
								0, 0.1f);

						ALTEVEL.TweenEngine.Instance.InvokeDelayed(()=>{
							
									UnityEngine.ParticleSystem ps = UnityEngine.Object.Instantiate(ps_trap_explosion_sample) as UnityEngine.ParticleSystem;
									ps.transform.parent = trans.parent;
									ps.transform.localPosition = UnityEngine.Vector3.zero;
									ps.Play();
									return false;
								}, 
								0.75f);

						return false;
					}, 0.25f);
				}
			break;
		}

	}

	private void floor_cleared_on_did_hide()
	{
		// Claiming is checked only when AddExperience returns false.
		if(!SceneAdventures.self.AddExperience(floorExp, null))
		{
			SceneAdventures.self.CheckKeyAndClaim();
		}

		// Unsubscribing keeps the handler to one run per floor-cleared popup.
		AEPopup.GetPopUpByID("floor_cleared").OnDidHide -= floor_cleared_on_did_hide;
	}

	public void InitAfterParent()
	{
		// The ps_crack check stops repeated calls from spawning a second crack.
		if(encUI.Encounter.status != QuestStatus.CellClaimed && ps_crack == null)
		{
			// The sample is picked by cell coordinates: X=2, Y=3 with three samples gives index 5
			// % 3 = 2. A null entry means this cell has no crack.
			UnityEngine.GameObject crack_sample = crack_samples[(encUI.Encounter.X + encUI.Encounter.Y) % crack_samples.Length];
			
			if(crack_sample != null)
			{
				UnityEngine.Transform tCrack = (UnityEngine.Object.Instantiate(crack_sample, trans.position + new UnityEngine.Vector3(0, 0.4f, -3), UnityEngine.Quaternion.identity) as UnityEngine.GameObject).transform;
				tCrack.parent = trans.parent;
				// The first child's particle system is what a clicked Discovered reveal plays.
				ps_crack = tCrack.GetChild(0).GetComponent<UnityEngine.ParticleSystem>();
			}		
		}
	}
}

using System;
using System.Collections.Generic;
using UnityEngine;
using ALTEVEL;
using Saga.Common;

public class TutorialBehaviour : MonoBehaviour
{
	public static TutorialBehaviour self;

	private Color c1;
	private Color c2;
	private Tween t1;

	public QuestEncounterCoverButton cover;
	private QuestEncounterUI bt_enc;

	private AdventuresButton bt_adv;

	public AETopMenuButton bt_top;

	private tk2dBaseSprite glow;

	/// <summary>
	/// One shared tooltip, found by the id "help_tt" and created only on first use. Steps reparent
	/// and resize it freely. The click handler is attached only at creation, so it is never added
	/// twice.
	/// </summary>
	public Tooltip HelpTooltip {
		get {
			Tooltip tt = Tooltip.FindByID ("help_tt");
			if (tt == null) {
				tt = Tooltip.Create ();
				tt.id = "help_tt";
				tt.width = 380;
				tt.height = 64;
				tt.pivot = Tooltip.Pivot.Bottom;
				tt.arrowAnchor = 0.5f;
				tt.autoDismissTime = 0;
				tt.del_OnClick += HelpTooltipOnClick;
				tt.Refresh ();
			}
			// The tooltip's input is switched off on every access, so one step's enabling never
			// carries into the next. A step that needs taps on it (7_0291) turns it back on after
			// fetching it.
			tt.uiItem.enabled = false;
			return tt;
		}
	}

	private Button bt;
	private System.Action OnClick;

	private BlacksmithButton bt_blsmth;
	private BlacksmithSchematicsUIItem bscui;
	private BlacksmithCollectionUIButton bt_craft;

	private MapCityItemUI mapCityItem;

	private InventoryItemInfoList items;
	private int index;

	private Tooltip tooltip;
	private AdventureSquadUnit asu;

	private TemplePopupEffectAppliedButton tbpa;

	private Transform tr;
	private TutorialFade fade;
	/// <summary>
	/// Created from the "tutorial_fade" resource on first access. Its click handler is attached
	/// only then, so it is not added twice.
	/// </summary>
	private TutorialFade Fade {
		get {
			if (fade == null) {
				fade = Instantiate (Resources.Load<TutorialFade> ("tutorial_fade"));
				fade.uiItem.OnClick += on_fade_clicked;
			}
			return fade;
		}
	}

	private List<Button> bts;
	private List<Tween> glows = new List<Tween> ();
	private float glowAnimTime = 2f;

	private voidEmpty onHide;
	
	void Awake ()
	{
		// Static handle used by other scripts and by callbacks. It is cleared on destroy so
		// nothing keeps a stale reference.
		self = this;
	}
	
	void OnDestroy ()
	{
		self = null;
	}

	public void PerformTutorialStep (TutorialStep step)
	{
		Utils.print ("PERFORM TUTORIAL STEP : " + step);
		switch (step) {
		// PASAR A SIGUIENTE! CUANDO NO HAY MAS SE SALTA AL FINAL.
		case TutorialStep.State_First:
			TutorialManager.Instance.SkipToStep (TutorialStep.State_Finished);
			break;

		// 3_3
		case TutorialStep.State_03_001:
			SceneMap.self.scrollCam.scrollEnabled = false;

			TutorialPopup.self.Show ();
			break;

		case TutorialStep.State_03_002:
			TutorialPopup.self.Hide ();
			SceneMap.self.scrollCam.scrollEnabled = false;

			// The next step is performed only when the level-up animation finishes.
			LevelUpAnimHandler.Instance.Play (AETopMenu.self.Info.level, delegate {
				TutorialBehaviour.self.PerformTutorialStep (TutorialManager.Instance.MoveNextStep ());
			});
			break;

		case TutorialStep.State_03_003:
			TutorialPopup.self.Hide ();
			SceneMap.self.scrollCam.scrollEnabled = false;
			
			Transform t = RankUpAnimHandler.Instance.transform;
			// The rank-up view is moved under the overAll camera at z -8, so it draws above the
			// map.
			t.parent = CameraManager.self.overAll.transform;
			t.localPosition = new Vector3(0,0,-8f);

			RankUpAnimHandler.Instance.Show (Ranking.CurrentRank);
			// Assigned rather than added, which replaces any earlier finish handler. It advances
			// first and destroys the handler afterwards.
			RankUpAnimHandler.Instance.del_OnFinished = delegate {
				TutorialBehaviour.self.PerformTutorialStep (TutorialManager.Instance.MoveNextStep ());
				RankUpAnimHandler.Destroy ();
			};
			break;
			
		case TutorialStep.State_03_004:
			TutorialPopup.self.Show ();
			break;

		// 3_7
		case TutorialStep.State_03_007:
			// The setup runs only after the popup has finished hiding. The handler is subscribed
			// before Hide so the event cannot be missed, and it removes itself on its first run.
			SceneMap.self.scrollCam.scrollEnabled = false;

			// Callback para cuanda haya ocultado el globo
			onHide = delegate {
				TutorialPopup.self.pop.OnDidHide -= onHide;

				// Activar todos los botones
				SceneMap.self.bt_quest_parent.gameObject.SetActive (true);

				bts = new List<Button> ();
				foreach (MapQuestButton mbt in MapQuestButton.items) {
					if (mbt.Quest.Type == QuestType.Adventures) {
						
						// Hacer brillar
						Glow (mbt.glow_circle);
						Glow (mbt.glow_panel.gameObject);
						
						// Ejecutar esto cuando clicka
						System.Action handler = null;
						// handler is declared as null first so the delegate can refer to itself
						// when it removes itself from the button.
						handler = delegate {
							mbt.del_OnClick -= handler;
							
							// Ocultar tooltip
							HelpTooltip.Hide ();
							
							// Siguiente paso
							PerformTutorialStep (TutorialManager.Instance.MoveNextStep ());
						};
						// OnClick is overwritten on every pass. The subscription uses the value at
						// that moment, so each adventure button keeps its own handler.
						OnClick = handler;
						mbt.del_OnClick += OnClick;

						bts.Add (mbt);
					} else {
						// Quest buttons of any other type are hidden for this step.
						mbt.gameObject.SetActive (false);
					}
				}
					
				// Tooltip de ayuda		
				tooltip = HelpTooltip;
				tooltip.Text = LocalLang.findTextWithStringId ("txt_tut_state_3_007_lb_desc");
				// The tooltip is anchored to the first adventure button, so at least one must
				// exist.
				tooltip.transform.parent = bts [0].transform;
				tooltip.pivot = Tooltip.Pivot.Bottom;
				tooltip.width = 300;
				tooltip.height = 64;
				tooltip.arrowAnchor = 0.5f;
				tooltip.scale = Utils.mapTooltipScale;
				tooltip.anchorPoint = new Vector3 (0, 1.2f, -1);
				tooltip.Refresh ();
				tooltip.Show (Tooltip.Mode.Tap);

				// Desactiva todos los botones menos el de quest
				Button.ToogleEnabledAllBut (false, bts.ToArray ());
				SceneMap.self.scrollCam.scrollEnabled = false;
			};
			TutorialPopup.self.pop.OnDidHide += onHide;

			// Cerrar popup
			TutorialPopup.self.Hide ();
			break;

		case TutorialStep.State_03_008:
			GlowStop ();
			
			// Buscat el boton de explore
			MapButton btExplore = MapButton.FindByAction (MapButton.Action.GoQuest);
			
			// Desactivar el de cerrar
			MapButton bt_close = MapButton.FindByAction (MapButton.Action.CloseQuestInfo);
			// Hiding the close button and void-click dismissal leaves Explore as the only way out
			// of the quest popup.
			bt_close.Active = false;
			
			// Desactiva todos los botone
			Button.ToogleEnabledAllBut (false);
			
			// Activa los de explore
			ToogleEnabledUIItemsForParent (true, MapQuestInfoPopUp.self.transform);
			
			// Brillar exporar
			Glow (btExplore.glow.gameObject);
			
			// Evitar que cierre el popup si se clicka al vacio
			MapQuestInfoPopUp.self.pop.HideableByVoidClick = false;
			break;

		case TutorialStep.State_03_009:

			// Buscar el boton cover
			cover = QuestEncounterUI.items.Find (delegate(QuestEncounterUI obj) {
				return obj.Encounter.X == 2 && obj.Encounter.Y == 3;
			}).bt_cover;
			// Tooltip de ayuda		
			ShowExploreToolTip(cover.transform);
			
			
			// Desactiva todos los botones menos el de quest
			Button.ToogleEnabledAllBut(false, new ALTEVEL.Button[]{cover});
			
			// Hacer brillar
			Glow(cover.glow.gameObject);

			// Callback
			cover.del_OnClick += Trigger;
			break;
			
			
			
		// 3_10
		case TutorialStep.State_03_010:
			ShowStaminaToolTip();
			
			// Apagar glow
			GlowStop();
			
			// The fade is created on first use, parented to the top menu and pushed 2 units
			// forward.
			Fade.transform.parent = AETopMenu.self.transform;
			Fade.transform.localPosition = Vector3.forward * -2f;
			Fade.Show();

            Vector3 p = AETopMenuStamina.self.transform.localPosition;
            // Pulls the stamina widget 3 units forward so it shows over the fade placed at -2
            // under the same top menu. The matching +3 is in on_fade_clicked.
            p.z -= 3f;
            AETopMenuStamina.self.transform.localPosition = p;
			break;

		//3_11
		case TutorialStep.State_03_011:

			Fade.Hide();
			
			// The stamina tooltip may not exist, so it is hidden only when found.
			if (Tooltip.FindByID ("stamina") != null) {
				Tooltip.FindByID ("stamina").Hide ();
			}
			
			// Buscar el boton cover
			bt_enc = QuestEncounterUI.items.Find (delegate(QuestEncounterUI obj) {
				return obj.Encounter.X == 2 && obj.Encounter.Y == 3;
			});
			// Tooltip de ayuda		
			ShowChestToolTip(bt_enc.transform);
			
			
			// Desactiva todos los botones menos el de explore
			Button.ToogleEnabledAllBut(false, new ALTEVEL.Button[][]{new ALTEVEL.Button[]{bt_enc}, AEItemReceivedPopupButton.bts.ToArray()});
			
			// Hacer brillar
			Glow(bt_enc.glow.gameObject);
			
			// Callback para cuando se cierra el popup de equipar
			onHide = delegate {
				if(SceneAdventures.self.LastTreasureShown)
				{
					// Desregistrar el callback
					AEPopup.GetPopUpByID ("receive_equip_item").OnDidHide -= onHide;
					AEPopup.GetPopUpByID ("receive_item").OnDidHide -= onHide;
					
					// Siguiente paso
					PerformTutorialStep (TutorialManager.Instance.MoveNextStep ());
				}
			};	
			// Registrar el callback
			AEPopup.GetPopUpByID ("receive_equip_item").OnDidHide += onHide;
			AEPopup.GetPopUpByID ("receive_item").OnDidHide += onHide;

			// Callback
			bt_enc.del_OnClick += Trigger;
			break;


		//3_13
		case TutorialStep.State_03_013:
			Tooltip.FindByID ("chest").Hide ();

			// Buscar el boton cover
			cover = QuestEncounterUI.items.Find (delegate(QuestEncounterUI obj) {
				return obj.Encounter.X == 2 && obj.Encounter.Y == 2;
			}).bt_cover;


			// Desactiva todos los botones menos el cover
			Button.ToogleEnabledAllBut (false, new ALTEVEL.Button[]{cover});

			// Hacer brillar
			Glow (cover.glow.gameObject);

			// Callback
			OnClick = delegate {
				// Basura
				cover.del_OnClick -= OnClick;
						
				// Siguiente paso
				PerformTutorialStep (TutorialManager.Instance.MoveNextStep ());
			};
			cover.del_OnClick += OnClick;
			break;

		case TutorialStep.State_03_014:
			GlowStop();

			// Buscar el boton cover
			cover = QuestEncounterUI.items.Find (delegate(QuestEncounterUI obj) {
				return obj.Encounter.X == 2 && obj.Encounter.Y == 1;
			}).bt_cover;

			// Desactiva todos los botones menos el cover
			Button.ToogleEnabledAllBut (false, new ALTEVEL.Button[]{cover});

			// Hacer brillar
			Glow (cover.glow.gameObject);
			
			// Callback
			OnClick = delegate {
				// Basura
				cover.del_OnClick -= OnClick;
						
				// Siguiente paso
				PerformTutorialStep (TutorialManager.Instance.MoveNextStep ());
			};
			cover.del_OnClick += OnClick;
			break;

		// 3_15
		case TutorialStep.State_03_015:
			GlowStop();

			// Buscar el boton cover
			bt_enc = QuestEncounterUI.items.Find (delegate(QuestEncounterUI obj) {
				return obj.Encounter.X == 2 && obj.Encounter.Y == 1;
			});

			// Tooltip
			ShowMonsterToolTip (bt_enc.transform);
			
			// Desactiva todos los botones menos el de explore
			Button.ToogleEnabledAllBut (false);
			
			// Tweeter con not
			TweenEngine.Instance.InvokeDelayed (delegate {
				// Polls until the encounter icon shows the named sprite, then enables and
				// highlights only that encounter. Until then all buttons stay disabled.
				if (bt_enc.icon.Sprite.CurrentSprite.name.Equals ("SkullV2_00043")) {
					Button.ToogleEnabledAllBut (false, new ALTEVEL.Button[]{bt_enc});
					
					// Hacer brillar
					Glow (bt_enc.glow.gameObject);
					
					// Parar el tweener
					return false;
				}
				return true;
			}, 0.2f, 0.04f);


			// Callback
			bt_enc.del_OnClick += Trigger;
			break;


		// 5.1
		case TutorialStep.State_05_001:
			TutorialPopup.self.Show ();
			break;


		// 5.2
		case TutorialStep.State_05_002:
			TutorialPopup.self.Hide ();

			// Coger la refencia de la unidad principal
			asu = SceneAdventures.self.squadUnits [1];

			// Desactivar el doble click y la larga pulsacion
			asu.bt_menu.allowDoubleClick = false;
			asu.bt_menu.allowLongClick = false;
			
			// Hacer brillar
			Glow(asu.glow);
			
			// Help tooltip
			tooltip = HelpTooltip;
			Utils.SetLayerRecursive (tooltip.transform, "Default");
			tooltip.Text = LocalLang.findTextWithStringId ("txt_tut_state_5_002_lb");
			tooltip.transform.parent = asu.transform;
			tooltip.width = 260;
			tooltip.height = 64;
			tooltip.anchorPoint = new Vector3(0, 3, -1);
			tooltip.Refresh ();
			tooltip.Show (Tooltip.Mode.Tap);

			// Desactiba todos los botones
			Button.ToogleEnabledAllBut (false, asu.bt_menu);
			
			// Callback
			asu.bt_menu.del_OnClick += Trigger;
			break;


		// 5.4
		case TutorialStep.State_05_004:

			// Desactivar el botón cancelar
			SquadUsePotionPopupButton sizeCancel = SquadUsePotionPopupButton.GetByAction (SquadUsePotionPopupButton.Action.Cancel);
			// The cancel button and void-click are both blocked, so the popup can only be left by
			// choosing the highlighted potion.
			sizeCancel.Active = false;
			
			//Siempre activado a false, para no poder cerrar por click afuera.
			SquadUsePotionPopUp.self.pop.HideableByVoidClick = false;
			
			// Buscar el elemento mediano
			SquadUsePotionPopupItemUI suppiu = SquadUsePotionPopupItemUI.items.Find( 
			   delegate(SquadUsePotionPopupItemUI obj) {
				return obj.item.skillInfo.mainAction.Effect == SkillEffects.HpPercentage;
			});
			
			// Help tooltip
			tooltip = HelpTooltip;
			tooltip.Text = LocalLang.findTextWithStringId ("txt_tut_state_5_004_lb");
			tooltip.transform.parent = suppiu.transform;
			tooltip.pivot = Tooltip.Pivot.Bottom;
			tooltip.width = 240;
			tooltip.height = 60;
			tooltip.arrowAnchor = 0.15f;
			tooltip.anchorPoint = new Vector3 (-5.42f, 1.3f, -1);
			tooltip.Refresh ();
			tooltip.Show (Tooltip.Mode.Tap);

			
			// Hacer brillar
			Glow (suppiu.glow.gameObject);
			
			// Desactiva todos los botones
			Button.ToogleEnabledAllBut (false, suppiu);
			
			// Callback
			OnClick = delegate {
				suppiu.del_OnClick -= OnClick;
				PerformTutorialStep (TutorialManager.Instance.MoveNextStep ());
			};
			suppiu.del_OnClick += OnClick;
			break;

		// 5.5
		case TutorialStep.State_05_005:
			GlowStop ();
			
			bt = SquadUsePotionPopupButton.GetByAction (SquadUsePotionPopupButton.Action.Drink);

			// Help tooltip
			tooltip = HelpTooltip;
			tooltip.Text = LocalLang.findTextWithStringId ("txt_tut_state_5_005_lb");
			tooltip.transform.parent = bt.transform;
			tooltip.width = 190;
			tooltip.arrowAnchor = 0.5f;
			tooltip.anchorPoint = new Vector3(0, 1.2f, -1);
			tooltip.Refresh ();
			tooltip.Show (Tooltip.Mode.Tap);

			
			// Desactiva todos los botones menos el de beber
			Button.ToogleEnabledAllBut (false, bt);
			
			// Hacer brillar
			Glow (((SquadUsePotionPopupButton)bt).glow.gameObject);
			
			// Callback
			bt.del_OnClick += Trigger;
			break;
			
		// 5.7
		case TutorialStep.State_05_007:

			// Desactiba todos los botones
			Button.ToogleEnabledAllBut (true);

			TutorialPopup.self.Show ();
			break;

		// 6_1
		case TutorialStep.State_06_001:
			TutorialPopup.self.Hide ();

			// Buscar el boton cover
			cover = QuestEncounterUI.items.Find(delegate(QuestEncounterUI obj) {
				return obj.Encounter.X == 2 && obj.Encounter.Y == 0;
			}).bt_cover;
				
			// Desactiva todos los botones menos el cover
			Button.ToogleEnabledAllBut(false, new ALTEVEL.Button[]{cover});
			
			// Hacer brillar
			Glow(cover.glow.gameObject);

			// Callback
			cover.del_OnClick += Trigger;
			break;

		case TutorialStep.State_06_002:
			// Buscar el boton boss
			bt_enc = QuestEncounterUI.items.Find (delegate(QuestEncounterUI obj) {
				return obj.Encounter.X == 2 && obj.Encounter.Y == 0;
			});

			// Tooltip
			ShowMonsterBossToolTip (bt_enc.transform);

			// Desactiva todos los botones menos el de explore
			Button.ToogleEnabledAllBut (false);

			// Tweeter con not
			TweenEngine.Instance.InvokeDelayed (DelayedCalls, 0.2f, 0.04f);

			// Desactivar botones
			Button.ToogleEnabledAllBut (false);

			// Callback
			bt_enc.del_OnClick += Trigger;
			break;
		
		// 7_1
		case TutorialStep.State_07_001:
			SceneMap.self.scrollCam.scrollEnabled = false;

			TutorialPopup.self.Show ();
			break;

		// 7_3_1
		case TutorialStep.State_07_0031:
			SceneMap.self.scrollCam.scrollEnabled = false;
			
			// In the macOS editor the name popup is skipped and the tutorial advances at once.
			// Other platforms, other editors included, go through the popup.
			if(Application.platform == RuntimePlatform.OSXEditor) {
				PerformTutorialStep (TutorialManager.Instance.MoveNextStep ());
			}
			else {
				TutorialPopup.self.Hide ();
				
				// Mostrar popup para cambiar el nombre
				AEPopupSavePlayerName.self.Show ();
				
				// Registar el callback
				AEPopupSavePlayerName.self.OnNameSaved += Trigger;
				
				// Hacer desclikeable la popint
				AEPopupSavePlayerName.self.pop.HideableByVoidClick = false;
			}
			break;
			
		// 7_7
		case TutorialStep.State_07_007:
			// Activar a todos los hijos al de la popup
			ToogleEnabledUIItemsForParent(true, TutorialPopup.self.transform);

			TutorialPopup.self.Show();
			break;
			
		// 7_8
		case TutorialStep.State_07_008:
			// If the popup is still up, Trigger waits for it to finish hiding; otherwise it runs
			// now.
			if(TutorialPopup.self.pop.Visible) {
				TutorialPopup.self.pop.OnDidHide += Trigger;
				TutorialPopup.self.Hide ();
			}
			else {
				Trigger();
			}
			break;
			
		// 7_8_1
		case TutorialStep.State_07_0081:
			// Evitar que cierre el popup si se clicka al vacio
			TemplePopupEffectApplied.self.Popup.HideableByVoidClick = false;
			
			// Buscar el boton de cerrar
			tbpa = TemplePopupEffectAppliedButton.GetByAction (TemplePopupEffectAppliedButton.Action.DismissTempleEffApplied);
			
			// Desactiva todos los botones menos el de cerrar
			Button.ToogleEnabledAllBut (false, new ALTEVEL.Button[]{tbpa});
			
			// Hacer brillar
			Glow (tbpa.glow.gameObject);

			// Callback
			tbpa.del_OnClick += Trigger;

			// Asegurarse de que el mapa tenga el heal
			SceneMap.self.HealOnMap();
			break;

		// 7_9
		case TutorialStep.State_07_009:

			TutorialPopup.self.Hide ();

			// Buscar el boton
			bt = FastMenuButton.GetByAction (FastMenuButton.Action.City);

			// Help tooltip
			tooltip = HelpTooltip;
			tooltip.Text = LocalLang.findTextWithStringId ("txt_tut_state_7_009_lb");
			tooltip.transform.parent = bt.transform;
			tooltip.width = 280;
			tooltip.height = 60;
			tooltip.pivot = Tooltip.Pivot.Bottom;
			tooltip.anchorPoint = new Vector3(0, 1.5f, -1);
			tooltip.arrowAnchor = 0.75f;
			tooltip.Refresh ();
			tooltip.Show (Tooltip.Mode.Tap);
			
			// Hacer brillar
			Glow(((FastMenuButton)bt).glow.gameObject);

			// Desactiba todos los botones
			Button.ToogleEnabledAllBut (false, new ALTEVEL.Button[]{bt});

			// Callback
			bt.del_OnClick += Trigger;
			break;

		// 7.10
		case TutorialStep.State_07_010:

			// Desactivar scroll
			AEScrollViewHandler.ToogleEnabledAll (false);

			// Activar por si acaso
			MapCityPopup.self.pop.HideableByVoidClick = false;
			
			// Mostrar popup
			MapCityPopup.self.Show ();
			
			// Desactivar el boton cancelar
			MapCityPopupButton.bt_cancel.Active = false;

			// Buscar boton de la herreria
			mapCityItem = MapCityItemUI.FindByAction (MapCityItemUI.Action.Blacksmith);

			// Tooltip de ayuda		
			TweenEngine.Instance.InvokeDelayed (DelayedCalls, 0.1f);

			// Desactiva todos los botones menos el de la herreria
			Button.ToogleEnabledAllBut (false, mapCityItem);
			
			// Hacer brillar
			Glow (mapCityItem.glow.gameObject);

			// Callback
			mapCityItem.del_OnClick += Trigger;
			break;

		// 7.11
		case TutorialStep.State_07_011:
			GlowStop ();

			// Buscar boton de la herreria
			MapCityPopupButton b = MapCityPopupButton.bt_go;
			
			// Hacer brillar
			Glow(b.glow.gameObject);

			// Tooltip de ayuda		
			tooltip = HelpTooltip;
			tooltip.Text = LocalLang.findTextWithStringId ("txt_tut_state_7_011_lb");
			tooltip.transform.parent = b.transform;
			tooltip.width = 320;
			tooltip.height = 60;
			tooltip.pivot = Tooltip.Pivot.Bottom;
			tooltip.anchorPoint = new Vector3(0, 0.5f, -1);
			tooltip.arrowAnchor = 0.7f;
			tooltip.Refresh ();
			tooltip.Show (Tooltip.Mode.Tap);

			// Desactiva todos los botones menos el de ir
			Button.ToogleEnabledAllBut (false, new ALTEVEL.Button[]{b});

			// Callback
			b.del_OnClick += Trigger;
			break;

		// 7.12
		case TutorialStep.State_07_012:
			// Buscar el boton de ir a no apendidos
			bt_blsmth = BlacksmithButton.FindByAction (BlacksmithButton.Action.GoUnlearnedSchematics);

			// Hacer brillar
			Glow(bt_blsmth.glow.gameObject);

			// Desactiva todos los botones menos el de no aprendidos
			Button.ToogleEnabledAllBut (false, new ALTEVEL.Button[]{bt_blsmth});

			// Callback
			bt_blsmth.del_OnClick += Trigger;
			break;
		
		// 7.13
		case TutorialStep.State_07_013:
			GlowStop ();
			
			// Tooltip de ayuda		
			TweenEngine.Instance.InvokeDelayed (DelayedCalls, 0.5f);
			break;

		// 7.14
		case TutorialStep.State_07_014:
			GlowStop ();
			
			// Buscar el boton de aprender
			bt_blsmth = BlacksmithButton.FindByAction (BlacksmithButton.Action.LearnSchematic);

			// Help tooltip
			tooltip = HelpTooltip;
			// The tooltip hangs below the button (Pivot.Top) with its arrow near the left edge.
			tooltip.Text = LocalLang.findTextWithStringId ("txt_tut_state_7_014_lb");
			tooltip.transform.parent = bt_blsmth.transform;
			tooltip.width = 280;
			tooltip.height = 64;
			tooltip.pivot = Tooltip.Pivot.Top;
			tooltip.anchorPoint = new Vector3(0, -0.5f, -1);
			tooltip.arrowAnchor = 0.2f;
			tooltip.Refresh ();
			tooltip.Show (Tooltip.Mode.Tap);

			// Desactiva todos los botones
			Button.ToogleEnabledAllBut (false, new ALTEVEL.Button[]{bt_blsmth});

			// Hacer brillar
			Glow(bt_blsmth.glow.gameObject);

			// Callback
			bt_blsmth.del_OnClick += Trigger;
			break;		

		// 7.15
		case TutorialStep.State_07_015:
			HelpTooltip.Hide ();
			GlowStop ();
			
			BlacksmithPopupAddSchematic.self.pop.HideableByVoidClick = false;
			
			// Desactivar el botón cancelar
			BlacksmithButton blsmithCancel = BlacksmithButton.FindByAction (BlacksmithButton.Action.CancelLearn);
			// The cancel button is turned off, so the learn button is the only way forward.
			blsmithCancel.Active = false;
			
			// Buscar el boton de learn
			bt_blsmth = BlacksmithButton.FindByAction (BlacksmithButton.Action.DoLearn);
			
			// Desactiva todos los botones
			Button.ToogleEnabledAllBut (false, new ALTEVEL.Button[]{bt_blsmth});
			
			// Hacer brillar
			Glow(bt_blsmth.glow.gameObject);
			
			// Callback
			bt_blsmth.del_OnClick += Trigger;
			break;
			
		// 7.16
		case TutorialStep.State_07_016:
			// Buscar el boton de cerrar
			bt = AETopMenuButton.FindByAction (AETopMenuButton.Action.LeaveScene);

			// Help tooltip
			tooltip = HelpTooltip;
			tooltip.Text = LocalLang.findTextWithStringId ("txt_tut_state_7_016_lb");
			tooltip.transform.parent = bt.transform;
			tooltip.width = 290;
			tooltip.height = 64;
			tooltip.pivot = Tooltip.Pivot.Top;
			tooltip.anchorPoint = new Vector3(0, -0.5f, -2);
			tooltip.arrowAnchor = 0.2f;
			tooltip.Refresh ();
			tooltip.Show (Tooltip.Mode.Tap);

			// Hacer brillar
			Glow(((AETopMenuButton)bt).glow.gameObject);
			
			// Desactiva todos los botones menos el de salir
			Button.ToogleEnabledAllBut (false, bt);

			// Callback
			bt.del_OnClick += Trigger;
			break;

		// 7.17
		case TutorialStep.State_07_017:
			GlowStop ();

			// Tooltip de ayuda		
			TweenEngine.Instance.InvokeDelayed (DelayedCalls, 0.5f);
			break;

		// 7.18
		case TutorialStep.State_07_018:
			HelpTooltip.Hide ();
			
			// Siempre activado a false, para no poder cerrar por click afuera.
			BlacksmithPopupCraft.self.pop.HideableByVoidClick = false;
			GlowStop ();

			// Desactivar el botón cancelar
			BlacksmithButton blsmithCancel2 = BlacksmithButton.FindByAction (BlacksmithButton.Action.CancelCraft);
			// Cancel is turned off, so crafting is the only exit from the popup.
			blsmithCancel2.Active = false;

			bt_blsmth = BlacksmithButton.FindByAction (BlacksmithButton.Action.Craft);
			
			// Desactiva todos los botones menos el de fabricar
			Button.ToogleEnabledAllBut (false, new ALTEVEL.Button[]{bt_blsmth});
			
			// Hacer brillar
			Glow (bt_blsmth.glow.gameObject);

			// Callback
			bt_blsmth.del_OnClick += Trigger;
			break;

		// 7.18.1
		case TutorialStep.State_07_0181:

			// Evitar que cierre el popup si se clicka al vacio
			AEItemReceivedPopup.selfEquip.pop.HideableByVoidClick = false;

			// Desactiva todos los botones menos los del popup
			Button.ToogleEnabledAllBut (false, AEItemReceivedPopupButton.bts.ToArray ());

			// Hacer brillar
			foreach (AEItemReceivedPopupButton erb in AEItemReceivedPopupButton.bts) {
				if (erb.glow != null) {
					Glow (erb.glow.gameObject);

					// Callback
					OnClick = delegate {
						erb.del_OnClick -= OnClick;
						
						// Siguiente paso
						PerformTutorialStep (TutorialManager.Instance.MoveNextStep ());
					};
					erb.del_OnClick += OnClick;
					break;
				}
			}
			break;
			
		// 7.19
		case TutorialStep.State_07_019:
			GlowStop ();

			// Buscar el boton de cerrar
			bt = AETopMenuButton.FindByAction (AETopMenuButton.Action.LeaveScene);
			
			// Desactiva todos los botones menos el de salir
			Button.ToogleEnabledAllBut (false, new ALTEVEL.Button[]{bt});
			
			// Hacer brillar
			Glow(((AETopMenuButton)bt).glow.gameObject);

			// Callback
			bt.del_OnClick += Trigger;
			break;

		// 7.20
		case TutorialStep.State_07_020:
			SceneMap.self.scrollCam.scrollEnabled = false;

			// Desactivar scroll
			AEScrollViewHandler.ToogleEnabledAll (false);

			// Activar por si acaso
			MapCityPopup.self.pop.HideableByVoidClick = false;
			
			// Mostrar popup
			MapCityPopup.self.Show ();
			
			// Desactivar el boton cancelar
			MapCityPopupButton.bt_cancel.Active = false;

			// Tooltip de ayuda		
			TweenEngine.Instance.InvokeDelayed (DelayedCalls, AEPopup.timePop);
			break;

		// 7.20.1
		case TutorialStep.State_07_0201:
			// The city popup is reopened if an earlier step left it closed.
			if(!MapCityPopup.self.pop.Visible)
				MapCityPopup.self.Show();

			GlowStop ();
			
			// Tooltip de ayuda		
			HelpTooltip.Hide();

			// Buscar el boton  go
			MapCityPopupButton b_temple = MapCityPopupButton.bt_go;
			
			// Hacer brillar
			Glow(b_temple.glow.gameObject);
			
			// Desactiva todos los botones menos el de ir
			Button.ToogleEnabledAllBut (false, new ALTEVEL.Button[]{MapCityPopupButton.bt_go});

			// Callback
			b_temple.del_OnClick += Trigger;
			break;

		// 7.23
		case TutorialStep.State_07_023:
			// Activar Vit de alto rango en el templo
			SceneTemple.self.tutorialHighBuffVitApply = true;

			// Buscar el boton aplicar
			bt = SceneTemple.self.items [3].bt_apply;
			
			// Tooltip de ayuda		
			tooltip = HelpTooltip;
			tooltip.Text = LocalLang.findTextWithStringId ("txt_tut_state_7_023_lb");
			tooltip.transform.parent = bt.transform;
			tooltip.pivot = Tooltip.Pivot.Top;
			tooltip.width = 340;
			tooltip.height = 60;
			tooltip.arrowAnchor = 0.8f;
			tooltip.anchorPoint = new Vector3(0, -1, -1);
			tooltip.Refresh ();
			tooltip.Show (Tooltip.Mode.Tap);

			// Desactiva todos los botones menos el de aplicar
			Button.ToogleEnabledAllBut (false, new ALTEVEL.Button[]{bt});
			
			// Hacer brillar
			Glow(((TempleItemUIButton)bt).glow.gameObject);
				
			// Callback
			bt.del_OnClick += Trigger;
			break;
			
		// 7.23.1
		case TutorialStep.State_07_0231:
			HelpTooltip.Hide();

			// Evitar que cierre el popup si se clicka al vacio
			PurchaseConfirmPopup.self.pop.HideableByVoidClick = false;

			// Hacer brillar
			Glow(PurchaseConfirmPopupButton.bt_confirm.glow.gameObject);
			
			// Desactiva todos los botones menos el de confirmar
			Button.ToogleEnabledAllBut (false, new ALTEVEL.Button[]{PurchaseConfirmPopupButton.bt_confirm});
			
			// Callback
			PurchaseConfirmPopupButton.bt_confirm.del_OnClick += Trigger;
			break;
		
		// 7.24
		case TutorialStep.State_07_024:
			// Evitar que cierre el popup si se clicka al vacio
			TemplePopupEffectApplied.self.Popup.HideableByVoidClick = false;
			
			// Buscar el boton de cerrar
			tbpa = TemplePopupEffectAppliedButton.GetByAction (TemplePopupEffectAppliedButton.Action.DismissTempleEffApplied);
			
			// Desactiva todos los botones menos el de cerrar
			Button.ToogleEnabledAllBut (false, new ALTEVEL.Button[]{tbpa});
			
			// Hacer brillar
			Glow (tbpa.glow.gameObject);

			// Callback
			tbpa.del_OnClick += Trigger;
			break;

		// 7_25
		case TutorialStep.State_07_025:
			// Buscar el boton de cerrar
			bt_top = AETopMenuButton.FindByAction (AETopMenuButton.Action.LeaveScene);
			
			// Desactiva todos los botones menos el de salir
			Button.ToogleEnabledAllBut (false, new ALTEVEL.Button[]{bt_top});
			
			// Hacer brillar
			Glow(bt_top.glow.gameObject);

			// Callback
			bt_top.del_OnClick += Trigger;
			break;

		// 7.26
		case TutorialStep.State_07_026:

			// Activa todos los botones
			Button.ToogleEnabledAllBut (true);

			// Scrolling on the map stays locked while the popup is shown; step 7_28 unlocks it.
			SceneMap.self.scrollCam.scrollEnabled = false;

			TutorialPopup.self.Show ();
			break;

		// 7_28
		case TutorialStep.State_07_028:
			TutorialPopup.self.Hide ();

			// Map scrolling is released from this step on.
			SceneMap.self.scrollCam.scrollEnabled = true;

			// Buscar el boton 
			FastMenuButton fbt = FastMenuButton.GetByAction (FastMenuButton.Action.Inventory);
			
			// Help tooltip
			tooltip = HelpTooltip;
			tooltip.Text = LocalLang.findTextWithStringId ("txt_tut_state_7_028_lb");
			tooltip.transform.parent = fbt.transform;
			tooltip.pivot = Tooltip.Pivot.Bottom;
			tooltip.width = 280;
			tooltip.height = 60;
			tooltip.arrowAnchor = 0.25f;
			tooltip.anchorPoint = new Vector3(0, 2, -1);
			tooltip.Refresh ();
			tooltip.Show (Tooltip.Mode.Tap);

			// Desactiva todos los botones menos el de inventario
			Button.ToogleEnabledAllBut (false, new ALTEVEL.Button[]{fbt});

			// Hacer brillar
			Glow(fbt.glow.gameObject);

			// Callback
			OnClick = delegate {
				fbt.del_OnClick -= OnClick;
				
				// Apagar Brillo
				GlowStop();
			
				// Ocultar tooltip
				HelpTooltip.Hide ();

				// Continuar con el flujo
				TutorialManager.Instance.MoveNextStep();
			};
			fbt.del_OnClick += OnClick;
			break;

		// 7_29
		case TutorialStep.State_07_029:
			// Tooltip de ayuda
			ShowEquipItemToolTip (SceneInventory.self.transform);
			
			// Desactivar el scroll
			AEScrollViewHandler.ToogleEnabledAll (false);

			// The first inventory item is selected for the player before it is highlighted.
			InventoryItemUI.FindByIndex (0).AutoSelect ();

			// Hacer brillar el primer item
			Glow(InventoryItemUI.FindByIndex (0).glow.gameObject);
			
			// Desactiva todos los botones menos el primer item
			Button.ToogleEnabledAllBut (false, new ALTEVEL.Button[]{InventoryItemUI.FindByIndex (0)});
			break;

		// 7_29_1
		case TutorialStep.State_07_0291:

			// Apagar Brillo
			GlowStop ();

			// Ocultar tooltip
			Tooltip.FindByID ("equipitem").Hide ();
			
			// Ocultar todo menos el item
			// Crear fade
			Button.ToogleEnabledAllBut (false);
			// The top menu is hidden while the fade is up. on_fade_clicked turns it back on.
			AETopMenu.self.gameObject.SetActive (false);
			Fade.transform.parent = SceneInventory.self.transform;
			Fade.transform.localPosition = Vector3.forward * -7f;
			Fade.Show ();

			// Item portado al inicio
			Vector3 newPos = tr.transform.localPosition;
			// Places the equipped slot 0.1 past the fade's z of -7, so it is drawn over the dimmed
			// layer.
			newPos.z = -7.1f;
			tr.transform.localPosition = newPos;

			// The drag copy of the first item is hidden, so only the lifted slot stays visible
			// over the fade.
			InventoryItemUI.FindByIndex (0).GetComponent<InventoryItemDragnDrop> ().dragItem.gameObject.SetActive (false);
			
			// Tooltip de ayuda
			tooltip = HelpTooltip;
			tooltip.Text = LocalLang.findTextWithStringId ("txt_tut_state_7_030_lb");
			tooltip.transform.parent = tr.transform;
			// Input is enabled here so taps on the tooltip reach HelpTooltipOnClick.
			tooltip.uiItem.enabled = true;
			tooltip.pivot = Tooltip.Pivot.Left;
			tooltip.width = 320;
			tooltip.height = 64;
			tooltip.arrowAnchor = 0.5f;
			tooltip.anchorPoint = new Vector3(1, 0, -1);
			tooltip.Refresh ();
			tooltip.Show(Tooltip.Mode.Info);
			break;

		// 7_30
		case TutorialStep.State_07_030:
			HelpTooltip.Hide();
			
			// Buscar el boton de cerrar
			bt_top = AETopMenuButton.FindByAction(AETopMenuButton.Action.LeaveScene);
			
			// Hacer brillar
			Glow(bt_top.glow.gameObject);
			
			// Desactiva todos los botones menos el de salir
			Button.ToogleEnabledAllBut(false, new ALTEVEL.Button[]{bt_top});
			
			// Callback
			bt_top.del_OnClick += Trigger;
			break;
		// 7_31
		case TutorialStep.State_07_031:

			// Activa todos los botones
			Button.ToogleEnabledAllBut (true);

			TutorialPopup.self.Show ();
			break;

		// 7_33
		case TutorialStep.State_07_033:
			
			// Activa todos los botones
			Button.ToogleEnabledAllBut (true);
			
			// Restrictions are lifted, adventure quests are highlighted again, and other quest
			// types are hidden, but no click handler is attached.
			TutorialPopup.self.Hide ();
			
			// Buscar los botones de mediana
			bts = new List<Button> ();
			foreach (MapQuestButton mbt in MapQuestButton.items) {
				if (mbt.Quest.Type == QuestType.Adventures) {

					// Hacer brillar
					Glow (mbt.glow_circle);
					Glow (mbt.glow_panel.gameObject);

					bts.Add (mbt);
				} else {
					// Non-adventure quest buttons are hidden, as in step 3_7.
					mbt.gameObject.SetActive (false);
				}
			}

			// Quitar restricion
			Button.ToogleEnabledAllBut (true);
			break;

		// 7_34
		case TutorialStep.State_07_034:
			TutorialPopup.self.Show ();
			break;

		// 7_final
		case TutorialStep.State_Finished:
			TutorialPopup.self.Hide ();
			break;
		}
	}
	
	// Se llama sobretodo cuando se clicka (cover, q, g)
	// Usar switch, e ir clickando la acción que se tiene que realizar.
	private void Trigger ()
	{
		Utils.print ("Trigger TutorialManager.Instance.CurrentStep : " + TutorialManager.Instance.CurrentStep);
		
		// Highlights are cleared before any case runs, so the next step's Glow starts from an
		// empty list.
		GlowStop ();

		switch (TutorialManager.Instance.CurrentStep) {
		case TutorialStep.State_03_009:
			// Desregistrar el callback
			cover.del_OnClick -= Trigger;
			
			// Ocultar tooltips
			Tooltip.FindByID ("explore").Hide ();
			
			// Siguiente paso
			PerformTutorialStep (TutorialManager.Instance.MoveNextStep ());
			break;

		case TutorialStep.State_03_011:
			bt_enc.del_OnClick -= Trigger;
			
			// Ocultar tooltips
			Tooltip.FindByID ("chest").Hide ();
			break;
			
		case TutorialStep.State_03_015:
			bt_enc.del_OnClick -= Trigger;

			// Apagar Brillo
			GlowStop ();
			
			// Ocultar tooltips
			Tooltip.FindByID ("monster").Hide ();
			
			// Siguiente paso
			PerformTutorialStep (TutorialManager.Instance.MoveNextStep ());
			break;

		case TutorialStep.State_05_002:
			asu.bt_menu.del_OnClick -= Trigger;
			
			// Activar el doble click y la larga pulsacion
			asu.bt_menu.allowDoubleClick = true;
			asu.bt_menu.allowLongClick = true;

			// The next step starts 0.1 s after the tap rather than inside the click handler.
			TweenEngine.Instance.InvokeDelayed (delegate {
				PerformTutorialStep (TutorialManager.Instance.MoveNextStep ());
				return false;
			}, 0.1f);
			break;
			
		// 5.5
		case TutorialStep.State_05_005:
			bt.del_OnClick -= Trigger;
			
			// Desctivar tooltip
			HelpTooltip.Hide ();
			
			// Desactiba todos los botones
			Button.ToogleEnabledAllBut (false);
			
			// Siguiente paso
			TweenEngine.Instance.InvokeDelayed (delegate {
				// Buttons stay disabled for 0.5 s before the next step.
				PerformTutorialStep (TutorialManager.Instance.MoveNextStep ());
				return false;
			}, 0.5f);
			break;
			
		case TutorialStep.State_06_001:
			cover.del_OnClick -= Trigger;

			// Siguiente paso
			PerformTutorialStep (TutorialManager.Instance.MoveNextStep ());
			break;
			
		// 6_2
		case TutorialStep.State_06_002:
			// Ocultar tooltips
			Tooltip.FindByID ("monster_boss").Hide ();
			
			// Desregistrar el callback
			bt_enc.del_OnClick -= Trigger;

			// Saltar paso
			TutorialManager.Instance.SkipToStep(TutorialStep.State_06_003);
			break;

		// 7_3_1
		case TutorialStep.State_07_0031:
			// In the macOS editor the name popup was never shown or hooked, so there is nothing to
			// undo.
			if(Application.platform == RuntimePlatform.OSXEditor) {
				
			}
			else {
				AEPopupSavePlayerName.self.OnNameSaved -= Trigger;
				
				// Siguiente paso
				PerformTutorialStep (TutorialManager.Instance.MoveNextStep ());
			}
			break;
			
		// 7_7
		case TutorialStep.State_07_007:
			
			break;
			
		// 7_8
		case TutorialStep.State_07_008:
			SceneMap.self.scrollCam.scrollEnabled = false;
			 
			// Desactiva todos los botones
			Button.ToogleEnabledAllBut (false);
			
			// Activar únicamente los hijos de las alerwindows de item recibido y item equipado
			ToogleEnabledUIItemsForParent(true, AEPopup.GetPopUpByID("receive_item").transform);
			ToogleEnabledUIItemsForParent(true, AEPopup.GetPopUpByID("receive_equip_item").transform);
			
			// Evitar que cierre el popup si se clicka al vacio
			AEPopup.GetPopUpByID ("receive_item").HideableByVoidClick = false;
			AEPopup.GetPopUpByID ("receive_equip_item").HideableByVoidClick = false;
			
			// Callback
			UnifiedRequest.Instance.AppendRequest (new RequestMode[]{ RequestMode.PlayerInventory });
			UnifiedRequest.Instance.AppendInputField (InputParam.PlayerID, PlayerInfo.sharedInstance.playerId.ToString ());
			UnifiedRequest.Instance.Send (delegate(UnifiedRequest.Output data) {
				InventoryResponse();
			});

			// Desregistrar el Trigger
			TutorialPopup.self.pop.OnDidHide -= Trigger;
			break;
			
		// 7_8_1
		case TutorialStep.State_07_0081:
			tbpa.del_OnClick -= Trigger;

			// Siguiente paso
			PerformTutorialStep (TutorialManager.Instance.MoveNextStep ());
			break;

		// 7_9
		case TutorialStep.State_07_009:
			bt.del_OnClick -= Trigger;

			// Siguiente paso
			PerformTutorialStep (TutorialManager.Instance.MoveNextStep ());
			break;

		// 7.10
		case TutorialStep.State_07_010:
			mapCityItem.del_OnClick -= Trigger;
	
			// Siguiente paso
			PerformTutorialStep (TutorialManager.Instance.MoveNextStep ());
			break;

		// 7.11
		case TutorialStep.State_07_011:
			// Buscar boton de la herreria
			MapCityPopupButton b = MapCityPopupButton.bt_go;
			// The same bt_go that step 7.11 hooked.
			b.del_OnClick -= Trigger;
			
			// Ocultar tooltip
			HelpTooltip.Hide ();

			// Siguiente paso
			TutorialManager.Instance.MoveNextStep ();
			break;

		// 7.12
		case TutorialStep.State_07_012:
			// Desregistrar el callback
			bt_blsmth.del_OnClick -= Trigger;

			// Siguiente paso
			PerformTutorialStep (TutorialManager.Instance.MoveNextStep ());
			break;

		// 7.13
		case TutorialStep.State_07_013:
			// Desregistrar el callback
			bscui.del_OnClick -= Trigger;
			
			// Siguiente paso
			PerformTutorialStep (TutorialManager.Instance.MoveNextStep ());
			break;

		// 7.14
		case TutorialStep.State_07_014:
			// Desregistrar el callback
			bt_blsmth.del_OnClick -= Trigger;

			// Siguiente paso
			PerformTutorialStep (TutorialManager.Instance.MoveNextStep ());
			break;

		// 7.15
		case TutorialStep.State_07_015:
			// Desregistrar el callback, el request se encargaráde mover el tutor
			bt_blsmth.del_OnClick -= Trigger;

			// Registrar la finalización del request
			UnifiedRequest.Instance.OnComplete (OnRequestFinishedDependentStep);
			break;
			
		// 7.16
		case TutorialStep.State_07_016:
			// Desregistrar el callback
			bt.del_OnClick -= Trigger;
			
			// Siguiente paso
			PerformTutorialStep (TutorialManager.Instance.MoveNextStep ());
			break;

		// 7.17
		case TutorialStep.State_07_017:
			// Desregistrar el callback
			bt_craft.del_OnClick -= Trigger;
			
			// Siguiente paso
			PerformTutorialStep (TutorialManager.Instance.MoveNextStep ());
			break;

		// 7.18
		case TutorialStep.State_07_018:
			// Desregistrar el callback, el request se encargaráde mover el tutor
			bt_blsmth.del_OnClick -= Trigger;
			
			// Registrar la finalización del request
			UnifiedRequest.Instance.OnComplete (OnRequestFinishedDependentStep);
			break;

		// 7.19
		case TutorialStep.State_07_019:
			// Desregistrar el callback
			bt.del_OnClick -= Trigger;

			// Siguiente paso
			TutorialManager.Instance.MoveNextStep ();
			break;

		// 7.20
		case TutorialStep.State_07_020:
			mapCityItem.del_OnClick -= Trigger;

			// Siguiente paso
			PerformTutorialStep (TutorialManager.Instance.MoveNextStep ());
			break;

		// 7.20.1
		case TutorialStep.State_07_0201:
			// Desregistrar bot
			MapCityPopupButton.bt_go.del_OnClick -= Trigger;
			
			// Reactivar el boton cancelar
			MapCityPopupButton.bt_cancel.Active = true;

			// Siguiente paso
			TutorialManager.Instance.MoveNextStep ();
			break;

		// 7.23
		case TutorialStep.State_07_023:
			// Desregistrar bot
			bt.del_OnClick -= Trigger;

			// Siguiente paso
			PerformTutorialStep (TutorialManager.Instance.MoveNextStep ());
			break;

		// 7.23.1
		case TutorialStep.State_07_0231:
			PurchaseConfirmPopupButton.bt_confirm.del_OnClick -= Trigger;
			
			// Siguiente paso
			PerformTutorialStep (TutorialManager.Instance.MoveNextStep ());
			break;

		// 7.24
		case TutorialStep.State_07_024:
			tbpa.del_OnClick -= Trigger;

			// Siguiente paso
			PerformTutorialStep (TutorialManager.Instance.MoveNextStep ());
			break;

		// 7.25
		case TutorialStep.State_07_025:
			// Desregistrar el callback
			bt_top.del_OnClick -= Trigger;
			
			// Siguiente paso
			TutorialManager.Instance.MoveNextStep();
			break;

		// 7_30
		case TutorialStep.State_07_030:
			// Desregistrar el callback
			bt_top.del_OnClick -= Trigger;

			// Siguiente paso
			TutorialManager.Instance.MoveNextStep ();
			break;
		}
	}


	
	// Caunta acciones tienen que esperar un poco para ejecutarse
	private bool DelayedCalls ()
	{
		switch (TutorialManager.Instance.CurrentStep) {
			
		// 6_2
		case TutorialStep.State_06_002:
			// Polls until the boss icon shows either named sprite. Until then every button stays
			// disabled, so the encounter cannot be tapped early.
			if (bt_enc.icon.Sprite.CurrentSprite.name.Equals ("SkullV2_00043")
				 || bt_enc.icon.Sprite.CurrentSprite.name.Equals ("skull boss_00023")) {
				Button.ToogleEnabledAllBut (false, new ALTEVEL.Button[]{bt_enc});
				
				// Hacer brillar
				Glow (bt_enc.glow.gameObject);
				
				// Parar el tweener
				return false;
			}
			return true;

		// 7.10
		case TutorialStep.State_07_010:
			// Tooltip de ayuda		
			tooltip = HelpTooltip;
			tooltip.Text = LocalLang.findTextWithStringId ("txt_tut_state_7_010_lb");
			tooltip.transform.parent = mapCityItem.transform;
			tooltip.width = 280;
			tooltip.height = 60;
			tooltip.pivot = Tooltip.Pivot.Bottom;
			tooltip.anchorPoint = new Vector3(0, 1.5f, -1);
			tooltip.arrowAnchor = 0.5f;
			// Setting transform.parent keeps the world scale, so the local scale changes with the
			// new parent. This puts it back to one.
			tooltip.transform.localScale = Vector3.one;
			tooltip.Refresh ();
			tooltip.Show (Tooltip.Mode.Tap);
			break;

		// 7.13
		case TutorialStep.State_07_013:

			// Encontrar el esquema más al fondo
			bscui = BlacksmithSchematicsUIItem.FindByIndex (-1);

			// Tooltip de ayuda		
			tooltip = HelpTooltip;
			tooltip.Text = LocalLang.findTextWithStringId ("txt_tut_state_7_013_lb");
			tooltip.transform.parent = bscui.transform;
			tooltip.width = 300;
			tooltip.height = 64;
			tooltip.pivot = Tooltip.Pivot.Top;
			tooltip.anchorPoint = new Vector3(0, -1, -1);
			tooltip.arrowAnchor = 0.2f;
			tooltip.Refresh ();
			tooltip.Show (Tooltip.Mode.Tap);

			// Desactiva todos los botones
			Button.ToogleEnabledAllBut (false, new ALTEVEL.Button[]{bscui});
			
			// Hacer brillar
			Glow(bscui.glow.gameObject);

			// Callback
			bscui.del_OnClick += Trigger;
			break;

		// 7.17
		case TutorialStep.State_07_017:
			// Buscar boton de la herreria
			bt_craft = BlacksmithCollectionUI.FindByIndex (1).bt_craft;

			// Help tooltip
			tooltip = HelpTooltip;
			tooltip.Text = LocalLang.findTextWithStringId ("txt_tut_state_7_017_lb");
			tooltip.transform.parent = bt_craft.transform;
			tooltip.width = 240;
			tooltip.height = 60;
			tooltip.pivot = Tooltip.Pivot.Top;
			tooltip.anchorPoint = new Vector3(0, -0.5f, -2);
			tooltip.arrowAnchor = 0.2f;
			tooltip.Refresh ();
			tooltip.Show (Tooltip.Mode.Tap);
			
			// Hacer brillar
			Glow(bt_craft.glow.gameObject);

			// Desactiva todos los botones
			Button.ToogleEnabledAllBut (false, new ALTEVEL.Button[]{bt_craft});

			// Callback
			bt_craft.del_OnClick += Trigger;
			break;

		// 7.20
		case TutorialStep.State_07_020:
			// Buscar el templo
			mapCityItem = MapCityItemUI.FindByAction (MapCityItemUI.Action.Temple);
			
			// Desactiva todos los botones
			Button.ToogleEnabledAllBut (false, mapCityItem);
			
			// Hacer brillar
			Glow(mapCityItem.glow.gameObject);

			// Callback
			mapCityItem.del_OnClick += Trigger;

			// Tooltip de ayuda		
			tooltip = HelpTooltip;
			tooltip.Text = LocalLang.findTextWithStringId ("txt_tut_state_7_020_lb");
			tooltip.transform.parent = mapCityItem.transform;
			tooltip.pivot = Tooltip.Pivot.Bottom;
			tooltip.width = 280;
			tooltip.height = 60;
			tooltip.arrowAnchor = 0.2f;
			tooltip.anchorPoint = new Vector3(0, 1.2f, -1);
			tooltip.Refresh ();
			tooltip.Show (Tooltip.Mode.Tap);
			break;
		}
		
		// Cases without their own return stop after one run.
		return false;
	}

	/// <summary>
	/// Reacts only during 7_029. The slot transform is stored because 7_0291 and the fade click
	/// both move it.
	/// </summary>
	public void OnEquipItem (Transform unitSlot)
	{
		if (TutorialManager.Instance.CurrentStep == TutorialStep.State_07_029) {
			// Guardar el transform
			tr = unitSlot;
			
			// Moviendo al siguiente estado del tutorial
			PerformTutorialStep (TutorialManager.Instance.MoveNextStep ());
		}
	}

	// Activa o desactiva las tk2dUIItem de un parent dado
	private void ToogleEnabledUIItemsForParent (bool enabled, Transform root)
	{
		// Applies to every tk2dUIItem found under root.
		foreach (tk2dUIItem ui in Utils.FindObjectsOfType<tk2dUIItem>(root)) {
			ui.enabled = enabled;
		}
	}
	
	/// <summary>
	/// At 7_0291 the help tooltip sits over the fade. A tap on the tooltip is passed on as a fade
	/// click, so the step still advances.
	/// </summary>
	private void HelpTooltipOnClick ()
	{
		TutorialStep state = TutorialManager.Instance.CurrentStep;
		if (state == TutorialStep.State_07_0291) {
			// The fade field is read directly. It already exists here, because 7_0291 shows the
			// fade before this tooltip.
			fade.uiItem.SimulateClick();
		}
	}

	/// <summary>
	/// Shows the fetched inventory items one at a time. Each time either item popup finishes
	/// hiding, the index moves on and the next item is shown. With 3 items, item 0 is shown here,
	/// then hides move the index to 1, 2 and finally 3, which equals Count and ends the run. This
	/// assumes at least one item, because items[0] on an empty list throws.
	/// </summary>
	private void InventoryResponse ()
	{
		// Mostrar los items uno a uno
		items = UnifiedRequest.Data.Inventory.items;
		index = 0;
		// onHide always holds the delegate currently subscribed to the popups, because the
		// unsubscribe calls read this field. Reassigning it while an older delegate is still
		// subscribed would leave the older one impossible to remove.
		onHide = delegate {
			index++;
			if (index < items.Count) {
				AEItemReceivedPopup.ShowItem (items [index]);
			} else {
				// Actualizar gemas
				AETopMenuGems.self.UpdateGems ((int)AETopMenu.self.Info.gems, true);
				
				// Siguiente paso
				TweenEngine.Instance.InvokeDelayed (delegate {
					PerformTutorialStep (TutorialManager.Instance.MoveNextStep ());
					return false;
				}, AETopMenuGems.animTime);
				
				// Desregistar los callbacks
				AEPopup.GetPopUpByID ("receive_item").OnDidHide -= onHide;
				AEPopup.GetPopUpByID ("receive_equip_item").OnDidHide -= onHide;
			}
		};
		
		// Registar los calbacks
		AEPopup.GetPopUpByID ("receive_item").OnDidHide += onHide;
		AEPopup.GetPopUpByID ("receive_equip_item").OnDidHide += onHide;
		
		// Inyectar
		AEItemReceivedPopup.ShowItem (items [index]);
	}

    /// <summary>
    /// Undoes the layering changes of the step that showed the fade, then always advances one step,
    /// whatever the current step is.
    /// </summary>
    void on_fade_clicked()
    {
        switch (TutorialManager.Instance.CurrentStep) {
        // 3_10
        case TutorialStep.State_03_010:
            Vector3 p = AETopMenuStamina.self.transform.localPosition;
            // Reverses the -3 applied to the stamina z in step 3_10. The two offsets must stay
            // equal.
            p.z += 3f;
            AETopMenuStamina.self.transform.localPosition = p;
            break;

        // 7.29
        case TutorialStep.State_07_0291:
            // Restablecer la posición del item
            Vector3 newPos = tr.transform.localPosition;
            // Returns the slot lifted to -7.1 in 7_0291 to its resting depth.
            newPos.z = -0.001f;
            tr.transform.localPosition = newPos;

            AETopMenu.self.gameObject.SetActive (true);
            Fade.Hide ();
            break;
        }

        // Advances after every fade click, including steps with no case above.
        PerformTutorialStep (TutorialManager.Instance.MoveNextStep ());
    }

	private void ShowStaminaToolTip(){
		Tooltip tt = Tooltip.Create();		
		tt.transform.parent = AETopMenu.self.transform;
		tt.id = "stamina";
		tt.width = 400;
		tt.height = 90;
		tt.pivot = Tooltip.Pivot.Top;
		tt.arrowAnchor = 0.675f;
        tt.anchorPoint = new Vector3(2.55f, 18f, -4f);
        tt.Text = LocalLang.findTextWithStringId("tooltip_stamina_use");
		// With its collider off, this tooltip does not catch taps meant for the fade shown in the
		// same step.
		tt.uiItem.GetComponent<BoxCollider2D>().enabled = false;
		tt.Refresh();
		tt.Show(Tooltip.Mode.Info);
	}

	private void ShowEquipItemToolTip(Transform parent){
		Tooltip tt = Tooltip.Create();
		tt.transform.parent = parent;
		tt.id = "equipitem";
		tt.uiItem.enabled = false;
		tt.width = 380;
		tt.height = 90;
		tt.pivot = Tooltip.Pivot.Top;
		tt.arrowAnchor = 0.1f;
        tt.anchorPoint = new Vector3(-8.5f, -11.5f, -5f);
        tt.Text = LocalLang.findTextWithStringId ("tooltip_equip_item");
		tt.Refresh();
		tt.Show(Tooltip.Mode.Info);
	}

	public void ShowDungeonToolTip(Vector3 anchor){
		Tooltip tt = Tooltip.Create();
		tt.id = "dungeon";
		tt.width = 320;
		tt.height = 80;
		tt.pivot = Tooltip.Pivot.Bottom;
		tt.arrowAnchor = 0.5f;
		tt.scale = Utils.mapTooltipScale;
        // Pushed 1 unit forward from the given anchor.
        tt.anchorPoint = anchor + Vector3.forward * -1f;
		tt.autoDismissTime = 15;
		tt.Text = LocalLang.findTextWithStringId("tooltip_dungeon");
		tt.Refresh();
		tt.Show(Tooltip.Mode.Info);
	}
	
	public void ShowQuestEasyToolTip(Vector3 anchor){
		Tooltip tt = Tooltip.Create();
		tt.id = "quest_easy";
		tt.width = 380;
		tt.height = 100;
		tt.pivot = Tooltip.Pivot.Bottom;
		tt.arrowAnchor = 0.5f;
		tt.scale = Utils.mapTooltipScale;
		tt.anchorPoint = anchor;
		tt.autoDismissTime = 15;
		tt.Text = LocalLang.findTextWithStringId("tooltip_quest_easy");
		tt.Refresh();
		tt.Show(Tooltip.Mode.Info);
	}
	
	public void ShowQuestMediumToolTip(Vector3 anchor){
		Tooltip tt = Tooltip.Create();
		tt.id = "quest_medium";
		tt.width = 380;
		tt.height = 100;
		tt.pivot = Tooltip.Pivot.Bottom;
		tt.arrowAnchor = 0.5f;
		tt.scale = Utils.mapTooltipScale;
		tt.anchorPoint = anchor;
		tt.autoDismissTime = 15;
		tt.Text = LocalLang.findTextWithStringId("tooltip_quest_medium");
		tt.Refresh();
		tt.Show(Tooltip.Mode.Info);
	}
	
	public void ShowQuestHardToolTip(Vector3 anchor){
		Tooltip tt = Tooltip.Create();
		tt.id = "quest_hard";
		tt.width = 380;
		tt.height = 100;
		tt.pivot = Tooltip.Pivot.Bottom;
		tt.arrowAnchor = 0.5f;
		tt.scale = Utils.mapTooltipScale;
		tt.anchorPoint = anchor;
		tt.autoDismissTime = 15;
		tt.Text = LocalLang.findTextWithStringId("tooltip_quest_hard");
		tt.Refresh();
		tt.Show(Tooltip.Mode.Info);
	}
	
	public void ShowTrapToolTip(Transform parent){
		Tooltip tt = Tooltip.Create();
		tt.id = "trap";
		tt.width = 460;
		tt.height = 120;
		tt.pivot = Tooltip.Pivot.Bottom;
		tt.arrowAnchor = 0.2f;
        tt.anchorPoint = new Vector3(-5.4f, -1.7f, -3f);
		tt.Text = LocalLang.findTextWithStringId("tooltip_trap");
		tt.transform.parent = parent;
		tt.Refresh();
		tt.Show(Tooltip.Mode.Info);
	}
	
	public void ShowTeleportToolTip(Transform parent){
		Tooltip tt = Tooltip.Create();
		tt.id = "teleport";
		tt.width = 480;
		tt.height = 90;
		tt.pivot = Tooltip.Pivot.Bottom;
        tt.anchorPoint = new Vector3(0.2f, 2, -2f);
		tt.arrowAnchor = 0.9f;
		tt.autoDismissTime = 15;
		tt.Text = LocalLang.findTextWithStringId("tooltip_teleport");
		tt.transform.parent = parent;
		tt.Refresh();
		tt.Show(Tooltip.Mode.Info);
	}
	
	public void ShowSellBreakToolTip(Transform parent){
		Tooltip tt = Tooltip.Create();
		tt.id = "sellbreak";
		tt.width = 420;
		tt.height = 90;
		tt.pivot = Tooltip.Pivot.Left;
        tt.anchorPoint = new Vector3(4.12f, -6.64f, -3f);
		tt.autoDismissTime = 15;
        tt.Text = LocalLang.findTextWithStringId("tooltip_sellbreak");
        tt.transform.parent = parent;
		tt.Refresh();
		tt.Show(Tooltip.Mode.Info);
	}
	
	/// <summary>
	/// The id is what Trigger passes to FindByID to hide this tooltip, so the two must match. The
	/// same holds for "chest", "monster", "monster_boss", "stamina" and "equipitem".
	/// </summary>
	public void ShowExploreToolTip(Transform parent){
		Tooltip tt = Tooltip.Create();
		tt.id = "explore";
		tt.uiItem.enabled = false;
		tt.width = 340;
		tt.height = 70;
		tt.pivot = Tooltip.Pivot.Bottom;
		tt.arrowAnchor = 0.5f;
        tt.anchorPoint = new Vector3(0, 2, -2f);
		tt.Text = LocalLang.findTextWithStringId("tooltip_explore");
		tt.transform.parent = parent;
		tt.Refresh();
		tt.Show(Tooltip.Mode.Info);
	}
	
	public void ShowChestToolTip(Transform parent){
		Tooltip tt = Tooltip.Create();
		tt.id = "chest";
		tt.uiItem.enabled = false;
		tt.width = 420;
		tt.height = 80;
		tt.pivot = Tooltip.Pivot.Top;
		tt.arrowAnchor = 0.5f;
        tt.anchorPoint = new Vector3(0,  -2, -4f);
		tt.Text = LocalLang.findTextWithStringId("tooltip_chest");
		tt.transform.parent = parent;
		tt.Refresh();
		tt.Show(Tooltip.Mode.Info);
	}	
	
	public void ShowMonsterToolTip(Transform parent){
		Tooltip tt = Tooltip.Create();
		tt.id = "monster";
		tt.uiItem.enabled = false;
		tt.width = 360;
		tt.height = 80;
		tt.pivot = Tooltip.Pivot.Top;
        tt.anchorPoint = new Vector3(0, -1, -2f);
		tt.arrowAnchor = 0.5f;
		tt.Text = LocalLang.findTextWithStringId("tooltip_monster");
		tt.transform.parent = parent;
		tt.Refresh();
		tt.Show(Tooltip.Mode.Info);
	}
	
	public void ShowMonsterBossToolTip(Transform parent){
		Tooltip tt = Tooltip.Create();
		tt.id = "monster_boss";
		tt.uiItem.enabled = false;
		tt.width = 360;
		tt.height = 90;
		tt.pivot = Tooltip.Pivot.Top;
        tt.anchorPoint = new Vector3(0, -1, -2f);
		tt.arrowAnchor = 0.5f;
		tt.Text = LocalLang.findTextWithStringId("tooltip_monster_boss");
		tt.transform.parent = parent;
		tt.Refresh();
		tt.Show(Tooltip.Mode.Info);
	}

	public void ShowAdventureUnitInfoToolTip(){
		Tooltip tt = Tooltip.Create();
		tt.id = "adv_uinfo";
		tt.uiItem.enabled = true;
		tt.width = 400;
		tt.height = 64;
		tt.pivot = Tooltip.Pivot.Bottom;
        tt.anchorPoint = new Vector3(0, 3, -2f);
		tt.arrowAnchor = 0.2f;
		tt.Text = LocalLang.findTextWithStringId("tooltip_adv_uinfo");
		// Anchored to the squad unit at index 1.
		tt.transform.parent = AdventureSquadUnit.items[1].transform;
		tt.autoDismissTime = 10;
		tt.Refresh();
		tt.Show(Tooltip.Mode.Info);
	}
	
	public void ShowMapSquadHeal(Vector3 position){
		Tooltip tt = Tooltip.Create();
		tt.id = "map_squad_heal";
		tt.uiItem.enabled = true;
		tt.width = 400;
		tt.height = 64;
		tt.pivot = Tooltip.Pivot.Bottom;
		tt.anchorPoint = position;
		tt.arrowAnchor = 0.15f;
		tt.Text = LocalLang.findTextWithStringId("tooltip_map_squad_heal");
		tt.autoDismissTime = 10;
		tt.Refresh();
		tt.Show(Tooltip.Mode.Info);		
	}
	
	public void ShowAdventureTavernTooltip(){
		Tooltip tt = Tooltip.Create();
		tt.id = "adv_tavern";
		tt.uiItem.enabled = true;
		tt.width = 360;
		tt.height = 90;
		tt.transform.parent = FastMenuButton.GetByAction(FastMenuButton.Action.Squad).transform;
		tt.pivot = Tooltip.Pivot.Bottom;
        tt.anchorPoint = new Vector3(0, 2, -0.1f);
		tt.arrowAnchor = 0.5f;
		tt.Text = LocalLang.findTextWithStringId("tooltip_adv_tavern");
		tt.autoDismissTime = 10;
		tt.Refresh();
		tt.Show(Tooltip.Mode.Info);		
	}
	
	public void ShowTavernTooltip(){
		Tooltip tt = Tooltip.Create();
		tt.id = "tavern_dnd";
		tt.uiItem.enabled = true;
		tt.width = 400;
		tt.height = 64;
		tt.transform.parent = SceneTavern.self.transform;
		tt.pivot = Tooltip.Pivot.Top;
		tt.anchorPoint = new Vector3(-7.78f, -5.5f, -7f);
		tt.arrowAnchor = 0.1f;
		tt.Text = LocalLang.findTextWithStringId("tooltip_tavern_dnd");
		tt.autoDismissTime = 10;
		tt.Refresh();
		tt.Show(Tooltip.Mode.Info);		
	}

	/// <summary>
	/// Acts only for the two steps that wait on a request. Completions arriving during any other
	/// step are ignored.
	/// </summary>
	void OnRequestFinishedDependentStep (UnifiedRequest.Output data)
	{
		Utils.print ("OnRequestFinishedDependentStep : " + TutorialManager.Instance.CurrentStep);
		switch (TutorialManager.Instance.CurrentStep) {
		// 7_15
		case TutorialStep.State_07_015:
			// Siguiente paso
			PerformTutorialStep (TutorialManager.Instance.MoveNextStep ());
			break;

		// 7_18
		case TutorialStep.State_07_018:
			// Siguiente paso
			PerformTutorialStep (TutorialManager.Instance.MoveNextStep ());
			break;
		}
	}

	/// <summary>
	/// Highlights a glow object by ping-ponging its sprite colour from transparent to opaque red
	/// over glowAnimTime (2 s each way). The object needs a tk2dBaseSprite. Each tween is kept in
	/// glows so GlowStop can end all of them.
	/// </summary>
	void Glow (GameObject glow)
	{
		Utils.print ("Glow : " + glow.transform.name + " , " + TutorialManager.Instance.CurrentStep);
		glow.gameObject.SetActive (true);
		Color c1 = new Color (234/255f, 10/255f, 10/255f, 0);
		Color c2 = c1;
		c2.a = 1;
		glow.GetComponent<tk2dBaseSprite> ().color = c1;
		t1 = Tween.Create (glow.transform, TweenParam.tk2dSpriteColor, glowAnimTime).Range (c1, c2).WrapMode (TweenWrapMode.PingPong).LerpMode (TweenMode.SlowStartEnd);
		glows.Add(t1);
		t1.Start (); 
	}

	/// <summary>
	/// Turns off and stops every recorded highlight, then empties the list. Entries whose object
	/// has been destroyed are skipped, since Unity compares destroyed objects equal to null.
	/// </summary>
	void GlowStop ()
	{
		for (int i=0; i<glows.Count; i++) {
			Tween g = glows [i];
			if( g != null  && g.transform != null){
				Utils.print ("glow stop : " + g.transform.name + " , " + TutorialManager.Instance.CurrentStep);
				g.transform.gameObject.SetActive (false);
				g.Stop ();
				g = null;
			}
		}
		glows.Clear ();
	}
}

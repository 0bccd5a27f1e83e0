/*
 * Places a clickable quest marker on the map from an EncounterInfo, opens the matching quest or
 * dungeon popup when clicked, and shows an edge arrow when the marker is outside the camera view.
 * Every instance registers in the static items list, and they share one static camera, its view
 * rectangle and a pool of arrow spots along the screen edges. The first marker to run LateUpdate
 * in a frame recomputes that shared rectangle and resets the spots. Every marker then claims the
 * nearest free spot, so arrows from different markers land on different spots within that frame.
 */
using UnityEngine;
using System.Collections.Generic;
using Saga.Common;

public class MapQuestButton : ALTEVEL.Button
{
    /// <summary>
    /// Candidate arrow position on the border of the inset camera rectangle; side sets the arrow
    /// rotation, and used marks a spot already claimed this frame.
    /// </summary>
    private class Spot {
        public enum Side { None, Top, Right, Bottom, Left };

        public Vector2 pos = Vector2.zero;
        public Side side;
        public bool used;

        public Spot() { }

        public Spot(Vector2 pos, bool used) {
            this.pos = pos;
            this.used = used;
        }
    }

    public TMPro.TextMeshPro title;
	public tk2dSprite icon;
	public tk2dSlicedSprite panel;
    public tk2dSlicedSprite panel_white; 
	public Transform icon_teleport, icon_teleport1 ;
	public bool autoFade = true;
    float bt_alpha = -1;

    private EncounterInfo quest;
    bool questVisible;
    public Camera cam;
    public Transform arrow;
    public tk2dSprite arrow_circle;
    public tk2dSprite arrow_icon;
    public tk2dSlicedSprite glow_panel;
    public GameObject glow_circle;

    public static readonly float posAmplifier = 0.02f;

    public static List<MapQuestButton> items = new List<MapQuestButton>();

    public EncounterInfo Quest {
        get { return quest; }
        set {
            quest = value;
            // Map coordinates are scaled by posAmplifier and Y is negated; for example, X=500 and
            // Y=300 give a local position of (10, -6) with z kept.
            trans.localPosition = new Vector3(quest.X * posAmplifier, -quest.Y * posAmplifier, trans.localPosition.z);
            // Picks the icon, arrow icon and title text from topology, then from campaign type or
            // difficulty. A World quest that is not a campaign and has none of the three
            // difficulties keeps its previous sprites and text.
            if (quest.Topology == QuestTopology.World) {
                if (quest.Type == QuestType.Campaign) {
                    icon.SetSprite("a161");
                    arrow_icon.SetSprite("a161");
                    title.text = LocalLang.findTextWithStringId("txt_map_quest_campaign_nam");
                } else if (quest.Difficulty == QuestDifficulty.Easy) {
                    icon.SetSprite("a158");
                    arrow_icon.SetSprite("a158");
                    title.text = LocalLang.findTextWithStringId("txt_map_quest_adv_easy_nam");
                } else if (quest.Difficulty == QuestDifficulty.Normal) {
                    icon.SetSprite("a160");
                    arrow_icon.SetSprite("a160");
                    title.text = LocalLang.findTextWithStringId("txt_map_quest_adv_normal_nam");
                } else if (quest.Difficulty == QuestDifficulty.Hard) {
                    icon.SetSprite("a159");
                    arrow_icon.SetSprite("a159");
                    title.text = LocalLang.findTextWithStringId("txt_map_quest_adv_hard_nam");
                }
            } else if (quest.Topology == QuestTopology.Personal) {
                icon.SetSprite("a162");
                arrow_icon.SetSprite("a162");
                title.text = LocalLang.findTextWithStringId("txt_map_quest_dungeon_nam");
            }
            title.ForceMeshUpdate();
            // ----- UPDATING DUNGEON QUEST ICON VIA KEY
            ALTEVEL.Utils.print("quest.Type : " + quest.Topology + " ,teleport from : " + UserPrefs.GetStringByKey(UserPrefsKey.key_dungeon_teleported_id) + " , questID : " + (string)quest.QuestID);
            // The teleport rings show only for a Personal quest whose id equals the dungeon id
            // saved in UserPrefs.
            bool teleportedIs = quest.Topology == QuestTopology.Personal && UserPrefs.GetStringByKey(UserPrefsKey.key_dungeon_teleported_id).Equals((string)quest.QuestID);
            icon_teleport.gameObject.SetActive(teleportedIs);
            icon_teleport1.gameObject.SetActive(teleportedIs);
            // Runs 0.05 s later and reads the title renderer's bounds at that point. Size is
            // forced even; if the width term is 41.7, size is (int)131.7 = 131, which becomes 130,
            // the glow panel gets 122 and the white panel gets 59.
            ALTEVEL.TweenEngine.Instance.InvokeDelayed((ALTEVEL.boolDel)delegate() {
                int size = (int)((title.GetComponent<Renderer>().bounds.extents.x * trans.localScale.x * 3.2f * R.unitToPixelCoef) + 90);
                size = size % 2 == 1 ? size - 1 : size;
                panel.dimensions = new Vector2(size, panel.dimensions.y);
                glow_panel.dimensions = new Vector2(size - 8, glow_panel.dimensions.y);
                panel_white.dimensions = new Vector2((size * 0.5f) - 6, panel_white.dimensions.y);
                return false;
            }, 0.05f);

            // Hidden quests turn off autoFade, so LateUpdate will not raise their alpha again, and
            // fade out with zero delay.
            if (quest.Status == QuestStatus.Hide) { //only supporto to disable Hide quest
                autoFade = false;
                Fade(false, 0);
            }
        }
    }

    public Vector3 CenterPosition {
        // World position of the BoxCollider2D centre, found by converting its offset through this
        // transform.
        get { return trans.TransformPoint(GetComponent<BoxCollider2D>().offset); }
    }

	protected override void Awake() {
        base.Awake();

        // Registration here and removal in OnDestroy keep items in step with live markers, which
        // the shared camera hand-over relies on.
        items.Add(this);

        arrow.gameObject.SetActive(false);
        glow_panel.gameObject.SetActive(false);
        glow_circle.SetActive(false);
    }

    protected override void Start() {
        base.Start();

        // The first marker to start with no shared camera supplies its own camera for all markers.
        if (MapQuestButton._cam == null) _cam = cam;
    }

    protected override void OnDestroy() {
        base.OnDestroy();

        items.Remove(this);

        // When the marker that supplied the shared camera is destroyed, the first remaining
        // marker's camera takes over, or null if no markers remain.
        if (_cam == cam) _cam = items.Count > 0 ? items[0].cam : null;
    }

    protected override void OnEnable() {
        base.OnEnable();
    }

    // Update is called once per frame
    protected override void Update() {
        base.Update();

        // Spins the two teleport rings at different rates, 60 and 45 degrees per second clockwise,
        // only while they are shown.
        if (icon_teleport.gameObject.activeSelf) {
            icon_teleport.Rotate(0, 0, -60f * Time.deltaTime);
            icon_teleport1.Rotate(0, 0, -45f * Time.deltaTime);
        }
    }

    protected override void OnClick() {
        base.OnClick();
		ALTEVEL.Utils.print("questID : "+ (string)quest.QuestID + " , last questID : "+ SceneMap.self.data.LastQuestID + " , quest.Topology : "+ quest.Topology);
		// Clicking the quest whose id matches the stored last quest id opens the last-campaign
		// popup instead of the description popups.
		if (SceneMap.self.data.LastQuestID != null && SceneMap.self.data.LastQuestID.Length > 0 && quest.QuestID.ToString().Equals ( SceneMap.self.data.LastQuestID)) {
			SceneMap.self.lastCampainPop.Show(quest, quest.popupInfo);
		}
		else {
			if(quest.Topology == QuestTopology.World) {
                UserPrefs.SetBoolWithKey(UserPrefsKey.key_started_quest_is_dungeon, false);
                MapQuestInfoPopUp.self.ShowQuestDesc(quest, quest.popupInfo);
            }
            else if (quest.Topology == QuestTopology.Personal) {
                // For a dungeon, the saved timer start is cleared unless this quest is the dungeon
                // saved as teleported, so only that dungeon keeps its timer.
                UserPrefs.SetBoolWithKey(UserPrefsKey.key_dungeon_timer_ended, false);
                UserPrefs.SetBoolWithKey(UserPrefsKey.key_started_quest_is_dungeon, true);
                if ( !UserPrefs.HasKey(UserPrefsKey.key_dungeon_teleported_id) || !UserPrefs.GetStringByKey(UserPrefsKey.key_dungeon_teleported_id).Equals(quest.QuestID.ToString())) {
                    UserPrefs.RemoveKey(UserPrefsKey.key_dungeon_timer_start_time);
                }
                MapDungeonInfoPopUp.self.ShowQuestDesc(quest, quest.popupInfo);
            }
		}
	}

    /// <summary>
    /// Showing activates the object at once. Hiding waits time seconds before deactivating so the
    /// fade can play. The fade is applied to this transform and to all of its descendants.
    /// </summary>
    public void Fade(bool visible, float time) {
        if (visible) gameObject.SetActive(true);
        else {
            ALTEVEL.TweenEngine.Instance.InvokeDelayed((ALTEVEL.boolDel)delegate() {
                gameObject.SetActive(false);
                return false;
            }, time);
        }

        ALTEVEL.Utils.Fade(trans, visible, time);
        ALTEVEL.Utils.IterateChildren(trans, (Transform t) =>
        {
            ALTEVEL.Utils.Fade(t, visible, time);
        }, int.MaxValue);
    }

    /// <summary>
    /// Full camera rectangle and an inset rectangle, in world units, shared by all markers and
    /// refreshed once per frame.
    /// </summary>
    static Vector2 camMin,
            camMax,
            camMinCut,
            camMaxCut;

    public static Camera _cam;
    static int currentFrame = -1;
    static bool doEx = false;

    /// <summary>
    /// defSpace is the target world distance between neighbouring arrow spots.
    /// </summary>
    static float defSpace = 2, defWSpace, defHSpace;
    static Spot[] spots;

    void LateUpdate() {
        // currentFrame makes only the first marker reaching LateUpdate in a frame rebuild the
        // camera points and spots; the rest reuse them.
        if (currentFrame != Time.frameCount) doEx = true;

        if (currentFrame != Time.frameCount && doEx) {
            currentFrame = Time.frameCount;
            doEx = false;
            GetCameraPoints();
            GetSpots();
        }
        
        if (quest != null) {
            // The arrow is turned on or off only when the visibility state changes, not every
            // frame.
            if (CheckQuestInCameraRange()) {
                if (questVisible) {
                    questVisible = false;
                    arrow.gameObject.SetActive(false);
                }
            }
            else {
                if (!questVisible) {
                    questVisible = true;
                    arrow.gameObject.SetActive(true);
                }

                Vector2 intersection = Vector2.zero;

                // These two corners together with camMinCut and camMaxCut give the four edges of
                // the inset rectangle, which are tested against the line from the marker to the
                // camera.
                Vector2 node_right_top = new Vector2(camMinCut.x, camMaxCut.y);
                Vector2 node_left_bottom = new Vector2(camMaxCut.x, camMinCut.y);

				Spot tempSpot = null;

				// Evaluation stops at the first edge that intersects, so intersection holds that
				// edge's crossing point.
				if ( ALTEVEL.Mathg.CheckLinesIntersection(trans.position, cam.transform.position, camMinCut, node_right_top, out intersection) || 
                     ALTEVEL.Mathg.CheckLinesIntersection(trans.position, cam.transform.position, camMinCut, node_left_bottom, out intersection) ||
                     ALTEVEL.Mathg.CheckLinesIntersection(trans.position, cam.transform.position, camMaxCut, node_right_top, out intersection) ||
                     ALTEVEL.Mathg.CheckLinesIntersection(trans.position, cam.transform.position, camMaxCut, node_left_bottom, out intersection)) {
                            
                    // Claims the nearest unused spot, so another marker whose arrow points the
                    // same way gets a different spot this frame.
                    tempSpot = GetClosestPosition(intersection);
                    Vector3 arrowPos = arrow.position;
                    arrowPos.x = tempSpot.pos.x;
                    arrowPos.y = tempSpot.pos.y;
                    arrow.position = arrowPos;
                }

				// With no intersection, the arrow keeps its previous position and rotation.
				if(tempSpot != null)
				{
				   	switch (tempSpot.side) {
					    case Spot.Side.Bottom:
						    arrow.eulerAngles = Vector3.forward * 180;
						    break;
					    case Spot.Side.Top:
						    arrow.eulerAngles = Vector3.forward * 0;
						    break;
					    case Spot.Side.Left:
						    arrow.eulerAngles = Vector3.forward * 90;
						    break;
					    case Spot.Side.Right:
						    arrow.eulerAngles = Vector3.forward * 270;
						    break;
				    }
				}

                // Resets the circle to zero world rotation so that it does not turn with the
                // arrow.
                arrow_circle.transform.eulerAngles = Vector3.zero;
            }

            if (autoFade) {
                // Alpha rises from 0 to 1 as the marker moves from 12.5% to 21.25% of the view
                // height above the bottom. With a view from 0 to 80, those limits are 10 and 17,
                // so y=13.5 gives 0.5.
                float bt_alpha = Mathf.InverseLerp(Mathf.Lerp(camMin.y, camMax.y, 0.125f), Mathf.Lerp(camMin.y, camMax.y, 0.2125f), trans.position.y);
                // The field starts at -1, so the first pass always applies the alpha; later passes
                // touch the colours only when the alpha changes.
                if (this.bt_alpha != bt_alpha) {
                    this.bt_alpha = bt_alpha;

                    Color c = rend2.color;
                    c.a = bt_alpha;
                    rend2.color = c;

                    c = title.color;
                    c.a = bt_alpha;
                    title.color = c;

                    c = icon.color;
                    c.a = bt_alpha;
                    icon.color = c;

                    c = panel.color;
                    c.a = bt_alpha;
                    panel.color = c;

                    c = panel_white.color;
                    c.a = bt_alpha;
                    panel_white.color = c;
                }
            }
        }
    }

    /// <summary>
    /// Passes the collider's min corner and max corner, each with the full camera rectangle, to
    /// Mathg.PointBetweenPoints; either check returning true counts as in range.
    /// </summary>
    private bool CheckQuestInCameraRange() {
        Vector2 min = (Vector2)GetComponent<Collider2D>().bounds.min;
        Vector2 max = (Vector2)GetComponent<Collider2D>().bounds.max;
        return ALTEVEL.Mathg.PointBetweenPoints(min, camMin, camMax) || ALTEVEL.Mathg.PointBetweenPoints(max, camMin, camMax);
    }

    private static void GetCameraPoints() {
        camMin = _cam.ScreenToWorldPoint(Vector3.zero);
        camMax = _cam.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0));

        // The inset rectangle spans 1.25% to 99.75% of screen width and 16.5% to 92.5% of screen
        // height.
        camMinCut = _cam.ScreenToWorldPoint(new Vector3(Screen.width * 0.0125f, Screen.height * 0.165f, 0));
        camMaxCut = _cam.ScreenToWorldPoint(new Vector3(Screen.width * 0.9975f, Screen.height * 0.925f, 0));
    }

    /// <summary>
    /// Lays a grid over the inset rectangle and keeps only points on its border.
    /// </summary>
    private static void GetSpots() {
        float w = (camMaxCut.x - camMinCut.x);
        // Each side is divided into whole steps of about defSpace; a width of 10.5 gives 5 steps
        // of 2.1, then 6 columns after the increment.
        int spotW = (int)(w / defSpace);
        float posW = w / spotW;

        float h = (camMaxCut.y - camMinCut.y);
        int spotH = (int)(h / defSpace);
        float posH = h / spotH;

        spotW += 1;
        spotH += 1;

        // Sets the array size from the column and row counts.
        int count = (2 * (spotW + spotH)) - 8;

        // The array is allocated once, on the first call. Positions are refreshed only while count
        // still matches that length; otherwise the previous spots and their used flags stay as
        // they are.
        if (spots == null) {
            spots = new Spot[count];
            for (int i = 0; i < spots.Length; i++) {
                spots[i] = new Spot();
            }
        }

        if (count == spots.Length) {
            int index = 0;

            for (int i = 0; i < spotH; i++) {
                for (int j = 0; j < spotW; j++) {
                    // Left and right columns keep rows 2 to spotH-2, and bottom and top rows keep
                    // columns 2 to spotW-2, so points at and next to the corners are skipped.
                    if (
                            (i > 1 && i < spotH - 1 && (j == 0 || j == spotW - 1)) ||
                            ((i == 0 || i == spotH - 1) && j > 1 && j < spotW - 1)
                       ) {
                        spots[index].pos = new Vector2(camMinCut.x + (j * posW), 
                                                        camMinCut.y + (i * posH)
                                                       );
                        spots[index].used = false;

                        // Rows grow upward from camMinCut.y, so row 0 is the bottom edge and the
                        // last row is the top edge.
                        if (i == 0) spots[index].side = Spot.Side.Bottom;
                        else if (i == spotH - 1) spots[index].side = Spot.Side.Top;
                        else if (j == 0) spots[index].side = Spot.Side.Left;
                        else if (j == spotW - 1) spots[index].side = Spot.Side.Right;

                        index++;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Linear scan for the nearest spot not yet marked used; ties keep the earlier index.
    /// </summary>
    private Spot GetClosestPosition(Vector2 pos) {
        int index = -1;
        float dist = float.MaxValue;
        for (int i = 0; i < spots.Length; i++) {
            float d = Vector2.Distance(pos, spots[i].pos);
            if (d < dist && !spots[i].used) {
                index = i;
                dist = d;
            }
        }
        // The mark stays set until GetSpots rewrites the spots.
        spots[index].used = true;

        return spots[index];
    }
}

/*
 * Runs the city scene. Awake sets the static self, shows the teleport button only when a
 * dungeon-teleport key is saved, and overrides the fast menu's leave behaviour. Each frame, update
 * measures how far every CityMenuItem sits horizontally from the pager and passes a value from 0
 * to 1 to its SetAlpha. CityButton clicks arrive at ButtonClick, and open popups switch off camera
 * scrolling.
 */
using System;
using ALTEVEL;
using UnityEngine;

 
public class SceneCity : IScene
{
    public AEScrollPager pager;
    public AECameraScroll camScroll;
    public GameObject bt_teleport;
    public static SceneCity self;
    private float camExtendStart = 0;
    private float camExtendEnd = 0;

    private int popOpenCount = 0;
     

    private void Awake()
    {
        self = this;
        bt_teleport.SetActive(UserPrefs.HasKey(UserPrefsKey.key_dungeon_teleported_id));
         
        // On Leave while a quest is started, Map is loaded in place of calling finilize. Any other
        // action goes on through finilize.
        FastMenu.self.del_OnLeave = delegate(FastMenuButton.Action action, voidEmpty finilize)
        {
            if (action == FastMenuButton.Action.Leave && UserPrefs.HasKey(UserPrefsKey.key_started_quest_id))
            {
                Utils.LoadLevelAsync("Map", false, null);
            }
            else
            {
                finilize();
            }
        };

        // k grows with the aspect ratio. At 16:9, k ≈ 1.778 × 20.48 ≈ 36.4, so camExtendStart ≈
        // 27.3 and camExtendEnd ≈ 34.6 units.
        float k = ((float)Screen.width / (float)Screen.height) * 20.48f;
        camExtendStart = 0.75f * k;
        camExtendEnd = 0.95f * k;
    }

    private void Start()
    {
        // Counts open popups so that scrolling turns off when the first one opens and back on only
        // when the last one hides. Only popups that exist when Start runs are hooked.
        for (int i = 0; i < AEPopup.PopUpCount; i++)
        {
            AEPopup p = AEPopup.GetPopUpByIndex(i);
            p.OnWillShow += delegate
            {
                if (popOpenCount == 0)
                    camScroll.scrollEnabled = false;
                popOpenCount++;
            };
            p.OnDidHide += delegate
            {
                popOpenCount--;
                if (popOpenCount == 0)
                    camScroll.scrollEnabled = true;
            };
        }
    }

    void do_teleport_back()
    {
       
    }

    public override void update()
    {
        base.update();
        for (int i = 0; i < CityMenuItem.bts.Count; i++)
        {
            CityMenuItem bt = CityMenuItem.bts[i];
            float a = Mathf.Abs(pager.transform.InverseTransformPoint(bt.transform.position).x);
            // InverseLerp with end and start swapped gives 1 at or inside camExtendStart and 0 at
            // or past camExtendEnd. At 16:9 it gives 0.5 at about 30.95.
            float k = Mathf.InverseLerp(camExtendEnd, camExtendStart, a);
            bt.SetAlpha(k);
        }
    }

    public override void init()
    {
        base.init();

        // The top menu's data request completes by calling finilize once UnifiedRequest answers.
        AETopMenu.self.RequestData(delegate(voidEmpty finilize)
        {
            UnifiedRequest.Instance.Send(data => finilize());
        });
    }

    public void ButtonClick(CityButton.Action action)
    {
        // Blacksmith and every unlisted action load the scene named after the enum member, so
        // Tavern loads "Tavern". Lottey is spelled differently from its scene and is therefore
        // mapped explicitly.
        switch (action)
        {
            case CityButton.Action.Blacksmith:
            default:
                Utils.LoadLevelAsync(action.ToString(), true, null);
                break;

            case CityButton.Action.Lottey:
                Utils.LoadLevelAsync("Lottery", true, null);
                break;

            case CityButton.Action.Map:
                Utils.LoadLastLevel();
                break;

            case CityButton.Action.Shop:
                Utils.LoadLevelAsync("Shop", true, null);
                break;

            case CityButton.Action.TeleportBack:
                TeleportBackPopup.self.Show();
                break;
        }
    }

 
}

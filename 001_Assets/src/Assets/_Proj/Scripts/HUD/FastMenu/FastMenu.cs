/*
 * Shows a scrollable row of action buttons and carries out the action each one asks for. Awake
 * registers the static instance and builds a notifier badge under the top menu. Start gives the
 * scroll view callbacks that read bts_action, and SetButtons replaces that array and reloads the
 * rows. ButtonClick turns an action into a popup, a scene load or a toggle. For the scene-changing
 * actions, a set del_OnLeave receives the action plus a callback that does the navigation, so the
 * listener decides when, or whether, it happens.
 */
using UnityEngine;
using System;

public class FastMenu : MonoBehaviour
{
    public AEScrollViewHandler scrollView;
    /// <summary>
    /// Row i of the scroll view shows bts_action[i], and the row count is this array's length.
    /// </summary>
    public FastMenuButton.Action[] bts_action;


    //----

    public GameObject healTrail;

  

    /// <summary>
    /// Passed as the second argument to each LoadLevelAsync call in ButtonClick, which covers the
    /// Inventory, Tavern and Map loads.
    /// </summary>
    public bool putAsBackScene = true;
    //----------------------------

    private RedNotifier notifier;

    /// <summary>
    /// Points at the most recently awakened menu and is set back to null in OnDestroy.
    /// </summary>
    public static FastMenu  self;

    public delegate void del_OnButtonClick(FastMenuButton.Action action, ALTEVEL.voidEmpty finilize);
    /// <summary>
    /// When set, ButtonClick does not navigate by itself for City, Inventory, Squad, Leave,
    /// Teleport and Map. It passes the navigation as the finalize callback, and nothing happens
    /// until the listener calls it.
    /// </summary>
    public del_OnButtonClick del_OnLeave;

    void Awake()
    {
        self = this;


        notifier = GameObject.Instantiate(Resources.Load<RedNotifier>("red_notifier"));
        notifier.id = "new_equipment";
        // Requires AETopMenu.self to exist already when Awake runs. The badge starts hidden, and
        // OnEnable decides whether to show it.
        notifier.transform.parent = AETopMenu.self.transform;
        notifier.gameObject.SetActive(false);
        var f =  notifier.gameObject.AddComponent<StickToRenderer>();
        f.pivot = new Vector3(0.8f, 0.8f, 0.0f);
        f.offset = new Vector3(0, 0, -0.02f);
    }

    void Start()
    {
        // The lambdas read bts_action each time they run, so the next ReloadData sees an array
        // that SetButtons has replaced.
        scrollView.del_ItemsCount = delegate() { return bts_action.Length; };
        scrollView.del_SetItemAtRow = delegate(GameObject obj, int index) { obj.GetComponent<FastMenuButton>().SetAction(bts_action[index]); };
        scrollView.ReloadData();



    }

    void OnEnable()
    {
        if (NewEquipmentManager.Instance.ItemsCount != 0)
        {
            notifier.gameObject.SetActive(true);
        }
    }

    void OnDisable()
    {
        // Hidden every time, so the badge comes back only if OnEnable finds new items again.
        notifier.gameObject.SetActive(false);
    }

    void OnDestroy()
    {
        self = null;
    }

    //-------------

    public void HealSquad()
    {
        var inventoryButton = FastMenuButton.GetByAction(FastMenuButton.Action.Squad);
    }

    //--------------------------
    //button fuctions
    public void SetButtons(params FastMenuButton.Action[] actions)
    {

        bts_action = actions;
        scrollView.ReloadData();
   
    }

    public void ButtonClick(FastMenuButton.Action action)
    {
       

        switch (action)
        {
            case FastMenuButton.Action.City:
               
                if (del_OnLeave != null)
                    del_OnLeave(action, () => { MapCityPopup.self.Show(); });
                else
                    MapCityPopup.self.Show();

                
                
                break;
            case FastMenuButton.Action.Inventory:
                if (del_OnLeave != null)
                {
                    del_OnLeave(action, () => { ALTEVEL.Utils.LoadLevelAsync("Inventory", putAsBackScene); });
                   
                }
                else
                {
                    ALTEVEL.Utils.LoadLevelAsync("Inventory", putAsBackScene);
                }
                break;
            case FastMenuButton.Action.Settings:
                SettingsPopUp.self.Show();
                break;
            case FastMenuButton.Action.Squad:
                if (del_OnLeave != null)
                {
                    del_OnLeave(action,   () => { ALTEVEL.Utils.LoadLevelAsync("Tavern", putAsBackScene); });
                }
                else
                    ALTEVEL.Utils.LoadLevelAsync("Tavern", putAsBackScene);
                break;
            case FastMenuButton.Action.Leave:
                if (del_OnLeave != null)
                {
                    del_OnLeave(action, () => { ALTEVEL.Utils.LoadLastLevel(); });
                }
                else
                {
                    ALTEVEL.Utils.LoadLastLevel();
                  
                }
                break;
            case FastMenuButton.Action.Teleport:
                if (del_OnLeave != null)
                {
                    del_OnLeave(action, () => { ALTEVEL.Utils.LoadLastLevel();});
                }
                break;
                case FastMenuButton.Action.Map:
                if (del_OnLeave != null)
                {
                    del_OnLeave(action,()=> { ALTEVEL.Utils.LoadLevelAsync ("Map", putAsBackScene);});
                }
                else
                {
                    ALTEVEL.Utils.LoadLevelAsync ("Map", putAsBackScene);
                }
                break;
            case FastMenuButton.Action.ShowCityCategoryButtons:
                CityCategoryControl.self.ToogleVisible();
                break;
            
            case FastMenuButton.Action.LeaveQuestComplete:
                // Hands off to the Leave case, so del_OnLeave is told Leave rather than
                // LeaveQuestComplete, and the glow block below runs twice.
                ButtonClick(FastMenuButton.Action.Leave);
                break;

        }
        // Runs after every action, including ones that match no case. If the glow animation
        // exists, it is hidden and stopped.
        var glow = ALTEVEL.Tween.GetAnimationByID("leave_quest_complete_glow");
        if (glow != null)
        {
            glow.transform.gameObject.SetActive(false);
            glow.Stop();
        }
    }
}

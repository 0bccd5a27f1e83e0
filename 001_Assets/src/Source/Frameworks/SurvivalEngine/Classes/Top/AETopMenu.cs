using UnityEngine;

using ALTEVEL;

public class AETopMenu : MonoBehaviour
{
    public RequestStatusBarInfo.RequestStatusBarInfoResult Info { get; private set; }

    public static bool IsReady { get; private set; }
    public static bool TrackReady { get; private set; }

    public static AETopMenu self = null;

    public static voidEmpty OnLeaveSceneDelegated;

    public enum Mode {
        BackMode,
        StaminaMode,
        Map = StaminaMode,
        Normal = BackMode
    }

    public Mode mode;
    public GameObject bt_back;
    public GameObject stamina_layout;
    public AETopMenuNotifyHandler notifyHandler;

    void Awake () 
    {
        self = this;

        IsReady = false;
        TrackReady = false;

        gameObject.AddComponent<TutorialBehaviour>();
    }

    void OnDestroy () 
    {
        self = null;
        OnLeaveSceneDelegated = null;
    }

    void ToogleVisibleButtons (bool visible)
    {
        Transform bt1 = AETopMenuButton.FindByAction(AETopMenuButton.Action.GoFacebook).transform;
        Transform bt2 = AETopMenuButton.FindByAction(AETopMenuButton.Action.GoTwitter).transform;
        Transform bt3 = AETopMenuButton.FindByAction(AETopMenuButton.Action.GoYoutube).transform;
        float time = 0.5f;

        if (visible) 
        {
            bt1.gameObject.SetActive(true);
            bt2.gameObject.SetActive(true);
            bt3.gameObject.SetActive(true);

            Tween.Create(bt1, TweenParam.tk2dSpriteColor, time).Range(Color.clear, Color.white).LerpMode(TweenMode.SlowEnd).Start();
            Tween.Create(bt2, TweenParam.tk2dSpriteColor, time).Range(Color.clear, Color.white).LerpMode(TweenMode.SlowEnd).Delayed(time * 0.25f).Start();
            Tween.Create(bt3, TweenParam.tk2dSpriteColor, time).Range(Color.clear, Color.white).LerpMode(TweenMode.SlowEnd).Delayed(time * 0.5f).Start();

            notifyHandler.gameObject.SetActive(true);
            notifyHandler.UpdateItems();
        } 
        else 
        {
            notifyHandler.gameObject.SetActive(false);

            Tween.Create(bt3, TweenParam.tk2dSpriteColor, time).Range(Color.white, Color.clear).LerpMode(TweenMode.SlowEnd).Start();
            Tween.Create(bt2, TweenParam.tk2dSpriteColor, time).Range(Color.white, Color.clear).LerpMode(TweenMode.SlowEnd).Delayed(time * 0.25f).Start();
            Tween.Create(bt1, TweenParam.tk2dSpriteColor, time).Range(Color.white, Color.clear).LerpMode(TweenMode.SlowEnd).Delayed(time * 0.5f).Start();
            
            TweenEngine.Instance.InvokeDelayed(()=>{ 
                bt1.gameObject.SetActive(false);
                bt2.gameObject.SetActive(false);
                bt3.gameObject.SetActive(false);
                return false;
            }, time);
        }
    }

    public void SetMode (Mode mode)
    {
        switch (mode) {

            case Mode.BackMode: 
                stamina_layout.SetActive (false);
                bt_back.SetActive (true);
                break;

            case Mode.StaminaMode: 
                stamina_layout.SetActive (true);
                bt_back.SetActive (false);
                break;
        }
    }

    public void UpdateStatusBar ()
    {
        if (UnifiedRequest.Data.StatusBarInfo != null) Info = UnifiedRequest.Data.StatusBarInfo;

        if (Info == null) return;

        AETopMenuLevel.self.UpdateData ();
        AETopMenuGems.self.UpdateGems (TutorialManager.Instance.CurrentStep <= TutorialStep.State_01_003 ? 0 : Info.gems.Value );

        PlayerLevel currentLevel = Info.GetCurrentLevelData ();

        StaminaManager.Instance.StaminaMax = Info.GetCurrentLevelData ().stamina_max;
        StaminaManager.Instance.StaminaPerSec = 1.0f / currentLevel.sec_per_stamina;

        if ( !UserPrefs.GetBoolWithKey( UserPrefsKey.key_stamina_set_first_time ) ) {
            UserPrefs.SetBoolWithKey(UserPrefsKey.key_stamina_set_first_time, true);
            StaminaManager.Instance.Stamina = Info.GetCurrentLevelData().stamina_max;
        }
    }

    public void RequestData (voidVoidEmpty onReceiveData)
    {
        long time = Utils.Miliseconds;
        TrackReady = true;
        UnifiedRequest.Data = null;
 
        bool showSocial = "Map".Equals(Chamber.GoingToChamberID);
        if ( !showSocial ) {
            ToogleVisibleButtons (showSocial);
        }

		if ( "Map".Equals(Chamber.GoingToChamberID) || "ShopUnits".Equals(Chamber.GoingToChamberID) ) {
            UnifiedRequest.Instance.AppendRequest(
                RequestMode.MercenariesDailyGeneration
            );
        }

        UnifiedRequest.Instance.AppendRequest(
            RequestMode.StatusBarInfo
        );
       
        UnifiedRequest.Instance.AppendInputField(
            InputParam.PlayerID, 
            PlayerInfo.sharedInstance.playerId.ToString()
        );
        
        if (onReceiveData != null) {
            onReceiveData(() => {

                UpdateStatusBar();

                if (showSocial) {
                    ToogleVisibleButtons (showSocial);
                }

                IScene.CurrentScene.setReady();

                ALTEVEL.Utils.print(" <color=#0000ff> [" + Application.loadedLevelName + "] SCENE LOADED. TIME FOR ALL INITIAL REQUESTS : " + ( Utils.Miliseconds - time ) + " ms! </color>");

                IsReady = true;
                TrackReady = false;
            });
        }

        onReceiveData = null;
    }
}

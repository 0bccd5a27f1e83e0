/*
 * Top-menu button whose action field decides what a click does. It can leave the scene; open the
 * stamina refill, gem purchase or player profile popup; or open a social page and log an analytics
 * event. Every instance sits in a static list from Awake until OnDestroy, for lookup by
 * FindByAction. The three social buttons clear their rend2 color and deactivate themselves in
 * Awake, so they stay hidden unless other code reactivates them.
 */
using UnityEngine;
using System.Collections.Generic;

using ALTEVEL;

public class AETopMenuButton : Button 
{
    public enum Action
    {
        LeaveScene,
        ShowPopupStaminaRefill,
        ShowPopupPremiumCurrency,
        ShowPopupPlayerInfo,
        GoFacebook,
        GoTwitter,
        GoYoutube
    }
    
    public Action action;
    public tk2dBaseSprite glow;
    
    /// <summary>
    /// Static, so it outlives any single scene. Entries leave only through OnDestroy.
    /// </summary>
    static List<AETopMenuButton> items = new List<AETopMenuButton>();

    public static AETopMenuButton FindByAction(Action action)
    {
        // Returns the first registered button with that action, or null when there is none.
        return items.Find( obj => obj.action == action );
    }
    
    protected override void Awake () 
    {
        base.Awake();
        items.Add(this);

        // The leave button shows no glow.
        if (action == Action.LeaveScene)
            glow.gameObject.SetActive(false);

        if (action == Action.GoFacebook || action == Action.GoTwitter || action == Action.GoYoutube) {
            rend2.color = Color.clear;
            gameObject.SetActive(false);
        }
    }
    
    protected override void OnDestroy()
    {
        base.OnDestroy();
        items.Remove(this);
    }
    
    protected override void OnClick()
    {
        base.OnClick();
        
        switch (action)
        {
            case Action.LeaveScene:

                // A delegate set on AETopMenu takes over leaving the scene. Without one, the last
                // level is loaded.
                if (AETopMenu.OnLeaveSceneDelegated != null)
                    AETopMenu.OnLeaveSceneDelegated();
                else Utils.LoadLastLevel();

                break;

            case Action.ShowPopupStaminaRefill: 
                AETopMenuStamina.RefillStaminaRequest();
                break;

			case Action.ShowPopupPremiumCurrency: 
				// Inside the lottery chamber the popup opens in GemsPackages mode; everywhere else
				// it opens in Gems mode.
				BuyPremiumPopUp.Instance.Show( Chamber.CurrentChamberID.Equals("Lottery") ? BuyPremiumPopUp.Mode.GemsPackages : BuyPremiumPopUp.Mode.Gems );
				break;
				
			case Action.ShowPopupPlayerInfo:
				PlayerProfilePopup.self.Show ();
				break;


            case Action.GoFacebook:
                Application.OpenURL ("https://www.facebook.com/ExampleGamePage");
                // Each link tap logs an event with a value of zero.
                GoogleAnaliticsComponent.Instance.LogEvent("social", "link_tap", "social_facebook", 0);
                break;

            case Action.GoTwitter:
                Application.OpenURL ("https://twitter.com/ExampleGamePage");
                GoogleAnaliticsComponent.Instance.LogEvent("social", "link_tap", "social_twitter", 0);
                break;

            case Action.GoYoutube:
                Application.OpenURL ("https://www.youtube.com/user/examplestudio");
                GoogleAnaliticsComponent.Instance.LogEvent("social", "link_tap", "social_youtube", 0);
                break;

        }
    }

    void set_desc () {
    }
}

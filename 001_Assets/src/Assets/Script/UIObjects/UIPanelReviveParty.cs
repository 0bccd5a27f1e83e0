/**
 * UIPanelReviveParty.cs
 **/
using System;
using UnityEngine;
using UnityEngine.UI;
using ALTEVEL;
using Button = UnityEngine.UI.Button;

/// <summary>
/// Revive dialog that compares the battle's gem count with the revive price. It either sends a
/// revive request or opens the gem shop, and it re-checks the count when the shop closes.
/// </summary>
public class UIPanelReviveParty : PanelDialog 
{
    public Text textHave;
    public Text textRevive;
    public Text textDescription;
    public Button buttonRevive;
    public Button buttonClose;
    public bool demo = false;

    public override void OnOpenned() 
    {
        base.OnOpenned();

        // The "{0}" placeholder in the localized text becomes the current revive price, so a price
        // of 5 yields text containing "5".
        textDescription.text = LocalLang.findTextWithStringId("id_battle_popup_revive_cost").Replace("{0}", BattleController.Instance.battle.PriceGemsResurrect.ToString());
        check();
    }

    private void check() 
    {
        int have = this.getActualGems();
        int need = BattleController.Instance.battle.PriceGemsResurrect;

        // This shows the same GemsHad value that getActualGems returns.
        this.textHave.text = BattleController.Instance.battle.GemsHad.ToString();

        GameConsole.LogWarningFormat("HAVE: {0} NEED: {1}", have, need);

        // Both buttons are re-enabled here because OnPushedRevive disables them while the shop is
        // open, and OnBuyWindowClosed restores them only by calling check.
        this.buttonRevive.interactable = true;
        this.buttonClose.interactable = true;

        // Only the label changes; the button stays interactable, so pushing it with too few gems
        // (for example have 3, need 5) opens the shop instead of reviving.
        if (have < need) {
            textRevive.text = LocalLang.findTextWithStringId("pop_no_gems_revive");
        } else {
            textRevive.text = LocalLang.findTextWithStringId("id_battle_btn_revive");
        }
    }

    public int getActualGems() 
    {
        return BattleController.Instance.battle.GemsHad;
    }

    public void OnPushedRevive() 
    {
        int have = this.getActualGems();
        int need = BattleController.Instance.battle.PriceGemsResurrect;

        if (have < need) {

            if (BuyPremiumPopUp.Instance != null) {
                buttonRevive.interactable = false;
                buttonClose.interactable = false;

                // Subscribing before Show means the hide event of the shop popup always reaches
                // OnBuyWindowClosed.
                attachDelegate();
                BuyPremiumPopUp.Instance.Show(BuyPremiumPopUp.Mode.Gems);
                GameConsole.LogWarningFormat("Waiting for response from shop!");
            } else {
                Debug.LogError("BuyPremiumPopUp.Instance was NULL");
            }

        } else {
            buttonRevive.interactable = false;
            buttonClose.interactable = false;

            // There are enough gems, so the spend is reported and a revive request carrying the
            // player id is sent. The buttons stay disabled because the response hides the dialog.
            BattleHandler.Instance.callCoinsSpent(need);

            ALTEVEL.UnifiedRequest.Instance.AppendInputField(ALTEVEL.InputParam.PlayerID, PlayerInfo.sharedInstance.playerId.ToString());
            ALTEVEL.UnifiedRequest.Instance.AppendRequest(ALTEVEL.RequestMode.BattleRevive);
            ALTEVEL.UnifiedRequest.Instance.Send(this.OnPlayerGemsSpent);            
        }
    }

    private void OnPlayerGemsSpent(UnifiedRequest.Output data) {
        // The gem total returned by the request replaces the local count, so need is not
        // subtracted locally.
        BattleController.Instance.battle.GemsHad = data.BattleRevive.gems;
        this.callPanelOnResult(DialogResult.Ok);
        this.hideDialog();
    }

    private void attachDelegate()
    {
        // Removing first keeps the handler from being attached twice when revive is pushed again;
        // removing a handler that is not attached does nothing for a C# event.
        this.detachDelegate();

        var popup = BuyPremiumPopUp.Instance.Popup;
        if (popup) {
            popup.OnDidHide += this.OnBuyWindowClosed;
        } else {
            Debug.LogErrorFormat("Couldn't find popup '{0}'", "thx_purchase");
        }
    }

    private void detachDelegate()
    {
        var popup = BuyPremiumPopUp.Instance.Popup;
        if (popup) {
            popup.OnDidHide -= this.OnBuyWindowClosed;
        } else {
            Debug.LogErrorFormat("Couldn't find popup '{0}'", "thx_purchase");
        }
    }

    private void OnBuyWindowClosed() 
    {
        // The handler is one-shot: it unsubscribes itself so later hides of the shop popup are
        // ignored.
        this.detachDelegate();

        GameConsole.LogWarningFormat("BOUGHT: {0} HAVE: {1}", BuyPremiumPopUp.Instance.LastBoughtGems, this.getActualGems());

        // Only a positive purchase is added, so having 3 and buying 10 gives 13, while closing
        // without buying keeps 3; check then refreshes the label and buttons.
        if (BuyPremiumPopUp.Instance.LastBoughtGems > 0) {
            BattleController.Instance.battle.GemsHad += BuyPremiumPopUp.Instance.LastBoughtGems;
        }

        this.check();
    }

}

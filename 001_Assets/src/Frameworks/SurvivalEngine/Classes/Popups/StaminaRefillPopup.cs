/*
 * Shows a popup that offers to refill stamina to its maximum for a gem price. Show takes the
 * description and price from AETopMenu.self.Info. It relabels the dismiss button and enables the
 * restore button only when stamina is below maximum, reaching both buttons through the static
 * references that StaminaRefillPopupButton registers. Clicks come back through ButtonClick.
 * Dismiss only hides the popup. Restore either sends a refill request and applies the refill when
 * the response arrives, or opens the no-funds popup when gems are short.
 */
using UnityEngine;

using ALTEVEL;

public class StaminaRefillPopup : MonoBehaviour 
{
    public TMPro.TextMeshPro desc;
    public TMPro.TextMeshPro price;
    public Color tc;

    /// <summary>
    /// Set in Awake and cleared in OnDestroy. StaminaRefillPopupButton and AETopMenuStamina reach
    /// the popup only through this field, so this object must exist when they are used.
    /// </summary>
    public static StaminaRefillPopup self;
    
    AEPopup pop;
    voidEmpty onDidHide;
    static voidOutput ud;

    void Awake() 
    {
        self = this;
    }

    void Start() 
    { 
        // The popup is looked up in Start, so Show and ButtonClick must not run before this
        // object's Start has run.
        pop = AEPopup.GetPopUpByID("stamina_refill");
    }

    void OnDestroy() 
    { 
        self = null;
    }
    
    public void ButtonClick(StaminaRefillPopupButton.Action action) 
    {
        switch (action)
        {
            case StaminaRefillPopupButton.Action.Dismiss:

                pop.Hide();

            break;

            case StaminaRefillPopupButton.Action.DismissRestore:

				// The check uses the locally held gem count, and an equal count is enough: 10 gems
				// against a cost of 10 proceeds.
				if (AETopMenuGems.self.Gems >= AETopMenu.self.Info.refillStaminaCost)
                {
                    UnifiedRequest.Instance.AppendRequest(
                        RequestMode.RefillStamina
                    );

                    UnifiedRequest.Instance.AppendInputField(
                        InputParam.PlayerID, 
                        PlayerInfo.sharedInstance.playerId.ToString()
                    );
					
                    // Stamina, gems and analytics change only inside this callback, when a
                    // response arrives, while the popup is hidden right away below.
                    UnifiedRequest.Instance.Send( new voidOutput( ( UnifiedRequest.Output data ) => {

                  		AESoundManager.Instance.PlaySFX("stamina_increase", false, 0);
						StaminaManager.Instance.Stamina = StaminaManager.Instance.StaminaMax;
						// Gems drop by the cost as read at response time, with the animated change
						// indicator.
						AETopMenuGems.self.UpdateGems(AETopMenuGems.self.Gems - AETopMenu.self.Info.refillStaminaCost, true);
                        GoogleAnaliticsComponent.Instance.LogEvent("currency_gems", "spent", "service_stamina", AETopMenu.self.Info.refillStaminaCost);
                        GA.FirstPurchaseForGemsAndAfterGemsPurchase("service_stamina", AETopMenu.self.Info.refillStaminaCost);
                    }));

                    pop.Hide();
                }
				else
				{
					AENoFunds.self.Show(AENoFunds.Mode.Gems);
					pop.Hide();
				}

            break;
        }
    }

	public void Show()
    {
		desc.text = Utils.ReplaceStrings( LocalLang.findTextWithStringId("stamina_refill_desc"), Utils.ColorToHex( tc ), 1, AETopMenu.self.Info.refill1StaminaInSeconds );
        desc.ForceMeshUpdate();
        price.text = AETopMenu.self.Info.refillStaminaCost.ToString();
        
		// Exact comparison: only a completely full bar disables restore and uses the close label.
		if (StaminaManager.Instance.Stamina == StaminaManager.Instance.StaminaMax)
        {
            StaminaRefillPopupButton.bt_dismiss.label.text = LocalLang.findTextWithStringId("stamina_refill_close");
            StaminaRefillPopupButton.bt_restore.Active = false;
        }
        else
        {
            StaminaRefillPopupButton.bt_dismiss.label.text = LocalLang.findTextWithStringId("stamina_refill_wait");
            StaminaRefillPopupButton.bt_restore.Active = true;
        }

        pop.Show();
    }
}

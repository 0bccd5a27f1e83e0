/*
 * Shows a popup listing packs that trade gems for coins, filling a scroll view from a server
 * response. Awake publishes the instance through self, Start wires the scroll view to the cached
 * result, and Show fetches the packs once and reuses them afterwards. ButtonClick handles dismiss
 * and purchase clicks from the row buttons. A purchase asks for confirmation, checks the local gem
 * balance and, once the server acknowledges, adjusts the gold and gem counters locally.
 */
using UnityEngine;

public class CurrencyConverterPopup : MonoBehaviour
{
    public AEScrollViewHandler scrollView;

    public   static CurrencyConverterPopup self;
    public AEPopup Popup { get; private set; }

    private RequestConvertPacks.Data result;
    void Awake()
    {
        self = this;
        Popup = GetComponent<AEPopup>();
    }

    void Start()
    {
        // Until packs arrive, the list shows five rows, each given a null pack, which SetItem
        // leaves unfilled.
        scrollView.del_ItemsCount = delegate() { return result == null ? 5 : result.Packs.Count; };
        scrollView.del_SetItemAtRow = delegate(GameObject obj, int index) { obj.GetComponent<CurrencyConverterPopupItem>().SetItem(result == null ? null : result.Packs[index], index); };
        scrollView.ReloadData();
    }

    void OnDestroy()
    {
        self = null;
    }


    public void Show()
    {
       

        scrollView.SetScrollToItem(0);

        // Fetches only on the first Show. The popup opens only when the request returns Received,
        // so any other status leaves it hidden and result stays null for the next try.
        if (result == null)
        {
            RequestConvertPacks.New(PlayerInfo.sharedInstance.playerId, delegate(SagaRequest request) {
                if (request.status == SagaRequest.Status.Received)
                {
                result = (request as RequestConvertPacks).data;
               
                ALTEVEL.Utils.print(" Convert packs : " + result.ToJSON.ToString());
                scrollView.ReloadData();
                Popup.Show();
                }
            });
        }
        else
        {
           
            scrollView.ReloadData();
            Popup.Show();
        }
    }


    public void ButtonClick(CurrencyConverterPopupButton.Action action, int index)
    {
        switch (action)
        {
            case CurrencyConverterPopupButton.Action.DismissPopup:
                Popup.Hide();
                break;
            case CurrencyConverterPopupButton.Action.SelectOption:

                PurchaseConfirmPopup.self.Show(PurchaseConfirmPopup.Currency.Gems, result.Packs[index].Cost.ToString(), delegate(bool b)
               {
                   if (b)
                   {
                       // Cost is truncated to int and compared with the displayed gem total. With
                       // 40 gems, a pack costing 40 goes ahead, while one costing 41 opens the
                       // no-funds dialog instead.
                       if ((int)result.Packs[index].Cost <= AETopMenuGems.self.Gems)
                       {
                           RequestConvertPackBuy.New(PlayerInfo.sharedInstance.playerId, result.Packs[index].id, delegate(SagaRequest request)
                           {
                               if (request.status == SagaRequest.Status.Received)
                               {
                                   // Balances are updated on the client from the pack values, and
                                   // only after the server reports Received.
                                   AETopMenuGold.self.UpdateGold(AETopMenuGold.self.Gold +  (int)result.Packs[index].CoinsCount,true);
                                   AETopMenuGems.self.UpdateGems(AETopMenuGems.self.Gems - (int)result.Packs[index].Cost, true);
                                   scrollView.ReloadData();
                                   AEPopup.GetPopUpByID("thx_purchase").Show();
                               }
                           });
                       }
                       else
                       {
                           Popup.Hide();
                          
                           AENoFunds.self.Show(AENoFunds.Mode.Gems);
                           
                       }


                   }
               });
                break;
        }
    }
}

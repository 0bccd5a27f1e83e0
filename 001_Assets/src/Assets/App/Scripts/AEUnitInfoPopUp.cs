/*
 * Publishes itself through a static self while alive and shows or hides the AEPopup on the same
 * object. That popup is fetched only in Start.
 */
using UnityEngine;

public class AEUnitInfoPopUp : MonoBehaviour
{
    public static AEUnitInfoPopUp self;

    AEPopup pop;
    void Awake()
    {
        self = this;
    }

    void Start()
    {
        pop = GetComponent<AEPopup>();
    }

    void OnDestroy()
    {
        self = null;
    }




    public void ShowUnitInfo(BattleSlotBase bsb, InventoryItemInfoList equippedItems)
    {
        pop.Show();
    }

    public void Hide()
    {
        pop.Hide();
    }
}

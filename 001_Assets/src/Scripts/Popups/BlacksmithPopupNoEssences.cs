/*
 * Shows the missing-materials popup. ShowItem collects the schematic's materials that
 * SceneBlacksmith reports as insufficient, shows one centered icon for each and opens the popup.
 * Its buttons either dismiss the popup or hide it and load the Shop scene.
 */
using UnityEngine;
using System.Collections.Generic;
using TMPro;

public class BlacksmithPopupNoEssences : MonoBehaviour
{
    public GameObject[] icons;

    AEPopup pop;
    public static BlacksmithPopupNoEssences self;

    void Awake()
    {
        self = this;
        pop = GetComponent<AEPopup>();
    }

    void OnDestroy()
    {
        self = null;
    }

    public void ShowItem(InventoryItemInfo item)
    {
        List<InventoryItemInfo> mat = new List<InventoryItemInfo>();
        foreach (InventoryItemInfo comp in item.items as List<InventoryItemInfo>)
            if (!SceneBlacksmith.self.HasMaterialForCraft(comp))
                mat.Add(comp);

        float step = 2f;
        // Centers the icons 2 units apart; with 3 missing materials, ox is 2, so the icons sit at
        // -2, 0 and 2.
        float ox = (mat.Count - 1) * step * 0.5f;

        // Missing materials beyond icons.Length get no icon.
        for (int i = 0; i < icons.Length; i++)
        {
            if (i < mat.Count)
            {
                icons[i].gameObject.SetActive(true);
                // Each icon object's first child must carry the SpriteRenderer that receives the
                // material sprite.
                ALTEVEL.Utils.SetSplitSprite(icons[i].transform.GetChild(0).GetComponent<SpriteRenderer>(), ALTEVEL.Utils.GetSpriteIconByItemType(mat[i].icon, mat[i].itemType));
                Vector3 p = icons[i].transform.localPosition;
                p.x = -ox + i * step;
                icons[i].transform.localPosition = p;
            }
            else
                icons[i].gameObject.SetActive(false);
        }
        pop.Show();
    }

    public void ButtonClick(BlacksmithPopupNoEssencesButton.Action action)
    {
        switch (action)
        {
            case BlacksmithPopupNoEssencesButton.Action.Dismiss:
                pop.Hide();
                break;
            case BlacksmithPopupNoEssencesButton.Action.GoShop:
                pop.Hide();
                SceneShop.showConsumablesFirst = false;
                ALTEVEL.Utils.LoadLevelAsync("Shop");
                break;
        }
    }
}

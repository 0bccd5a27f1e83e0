/*
 * Fills and shows the learn-schematic popup for one item: the localized title, the learn cost in
 * gems from SceneBlacksmith's loaded data, the icon, and a rarity badge that is hidden for
 * Rarity1. Awake and OnDestroy keep the static self pointing at the live instance.
 */
using UnityEngine;
using Saga.Database;
using TMPro;

public class BlacksmithPopupAddSchematic : MonoBehaviour
{
    public TextMeshPro lb_title;
    public TextMeshPro lb_price;
    public SpriteRenderer icon;
    public tk2dBaseSprite rarity;
    public static BlacksmithPopupAddSchematic self;

    public AEPopup pop { get; private set; }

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
        lb_title.text = LocalLang.findTextWithStringId(item.name);
        lb_price.text = SceneBlacksmith.self.data.costLearnSchematicGems.ToString();

        ALTEVEL.Utils.SetSplitSprite(icon, ALTEVEL.Utils.GetSpriteIconByItemType(item));
        if (item.rarity == Saga.Common.Rarity.Rarity1)
            rarity.gameObject.SetActive(false);
        else
        {
            rarity.gameObject.SetActive(true);
            rarity.SetSprite(R.RarityString[item.rarity]);
        }

        pop.Show();
    }

}

/*
 * Fills the unit detail box from a computed battle slot. It shows the name and level, race and
 * class as colored rich-text pairs, rounded-up stats, an HP text and bar, the portrait and a tier
 * badge. Show stores the slot in unit, which SceneTavern reads when it opens the full unit view.
 */
using ALTEVEL;
using Saga.Common;
using UnityEngine;

public class TavernUnitInfo : MonoBehaviour
    {
    public TMPro.TextMeshPro lb_name, lb_level, lb_hp, lb_race, lb_class, lb_str, lb_vit, lb_dex, lb_int;
    public GameObject dead_icon;
    public HPBarHandler xpBar;
    public SpriteRenderer icon, tier;
    public Color c_race_class1, c_race_class2, c_hp1 ,c_hp2 ,c_hp3;
    [HideInInspector]
    public BattleSlotBase unit { get; private set; }

    public void Show(BattleSlotBase bsb)
        {
        unit = bsb;
        gameObject.SetActive(true);

        lb_name.text = LocalLang.findTextWithStringId(unit.Entity.Name);
        lb_level.text = unit.Entity.Level.ToString();
        // Each line pairs a localized label in one color with the value in a second color, using
        // TextMeshPro color tags.
        lb_race.text = "<"+Utils.ColorToHex(c_race_class1) + ">" + LocalLang.findTextWithStringId("squad_race") + "</color>" + "  " +"<"+Utils.ColorToHex(c_race_class2) + ">" + unit.Entity.Race.ToString() + "</color>";
        lb_class.text = "<"+Utils.ColorToHex(c_race_class1) + ">"+ LocalLang.findTextWithStringId("squad_class") + "</color>" + "  " + "<" + Utils.ColorToHex(c_race_class2) + ">" + R.UnitClassLocString[unit.Entity.Class] +"</color>";

        // Stats are rounded up, so 12.1 shows as 13.
        lb_str.text = Mathf.CeilToInt(unit.statsActual.ActualSTR).ToString();
        lb_dex.text = Mathf.CeilToInt(unit.statsActual.ActualDEX).ToString();
        lb_vit.text = Mathf.CeilToInt(unit.statsActual.ActualVIT).ToString();
        lb_int.text = Mathf.CeilToInt(unit.statsActual.ActualINT).ToString();

        int max_hp;
        int hp;
        Utils.CalcUnitHP(unit, out hp, out max_hp);

        dead_icon.SetActive(!unit.Alive);
        lb_hp.text = "<" + Utils.ColorToHex(c_hp1) + ">" + hp + "</color>" +"<"+ Utils.ColorToHex(c_hp2) +">/</color>"+ "<" + Utils.ColorToHex(c_hp3) + ">"+ max_hp +"</color>";
        // The bar gets the HP fraction, e.g. 30 of 120 gives 0.25, animated over 0.75 seconds.
        xpBar.AnimateProgress( (float)hp / (float)max_hp, 0.75f);

        icon.sprite = SpriteManager.findManagerByNameOrAdd("characters").findSpriteByName(unit.Entity.Skin);
            
            
            SpriteSplit split = new SpriteSplit();
            // The tier badge sprite is named tier_ plus the tier number and is loaded together
            // with its mask.
            SpriteManager.findManagerByNameOrAdd("tiers").findSpriteAndMaskByName("tier_" + (int)unit.Entity.Tier, out split.rgb, out split.a);
            Utils.SetSplitSprite(tier, split);
        }

    }

/*
 * Shows one unit's name, level, description, stats and HP in labels; ShowInfo fills every label
 * each time, and showDesc only picks whether the stats group or the description group is visible.
 */
using ALTEVEL;
using UnityEngine;

// The unit's stats box of the inventory (or its description, when shown with showDesc).
public class AEUnitInfoBox : MonoBehaviour
{
    public TMPro.TextMeshPro lb_name, lb_level, lb_hp, lb_str, lb_vit, lb_dex, lb_int, lb_desc;
    public GameObject stats, desc;

    public bool Visible { get { return gameObject.activeSelf; } }
    public bool ShowsDesc { get; private set; }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void ShowInfo(BattleSlotBase unit, bool showDesc)
    {
        ShowsDesc = showDesc;
        gameObject.SetActive(true);
        stats.SetActive(!showDesc);
        desc.SetActive(showDesc);

        // The unit and its Entity must both be non-null here.
        lb_name.text = LocalLang.findTextWithStringId(unit.Entity.Name);
        lb_level.text = unit.Entity.Level.ToString();
        lb_desc.text = LocalLang.findTextWithStringId(unit.Entity.Description);
        // Stats are rounded up, so an ActualSTR of 12.2 shows 13.
        lb_str.text = Mathf.CeilToInt(unit.statsActual.ActualSTR).ToString();
        lb_dex.text = Mathf.CeilToInt(unit.statsActual.ActualDEX).ToString();
        lb_vit.text = Mathf.CeilToInt(unit.statsActual.ActualVIT).ToString();
        lb_int.text = Mathf.CeilToInt(unit.statsActual.ActualINT).ToString();

        int hp, max_hp;
        // HP shows as current/maximum from Utils.CalcUnitHP, e.g. 45/60.
        Utils.CalcUnitHP(unit, out hp, out max_hp);
        lb_hp.text = hp + "/" + max_hp;
    }
}

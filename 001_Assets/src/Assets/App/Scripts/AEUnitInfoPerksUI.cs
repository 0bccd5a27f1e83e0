/*
 * Fills one skill row: it loads the icon by name from the skills sprite manager and passes both
 * the name and the description through Utils.GetItemTitle into the labels.
 */
using UnityEngine;
using TMPro;

public class AEUnitInfoPerksUI : MonoBehaviour
{
    public SpriteRenderer icon;
    public TextMeshPro lb_title;
    public TextMeshPro lb_desc;

    public void SetItem(SkillInfo skillInfo)
    {
        icon.sprite = SpriteManager.findManagerByNameOrAdd("skills").findSpriteByName(skillInfo.Icon);
        lb_title.text = ALTEVEL.Utils.GetItemTitle(skillInfo.Name);
        lb_desc.text = ALTEVEL.Utils.GetItemTitle(skillInfo.Description);
    }
}

/*
 * Holds two tk2d sprites and two TextMeshPro labels for a single skill entry.
 */
using UnityEngine;
using TMPro;

public class AEUnitInfoSkillsUI : MonoBehaviour
{
    public tk2dSprite icon;
    public tk2dSprite slot_icon;
    public TextMeshPro lb_title;
    public TextMeshPro lb_desc;

    public void SetItem()
    {

    }
}

/*
 * Shows a summary popup for one quest: localized title, description and minimum squad level, the
 * location thumbnail, the NPC art pinned to the left or right edge, and a quest icon chosen by
 * type or difficulty. Awake must run first because Show and Hide use the AEPopup it caches.
 */
using UnityEngine;

public class MapLastQuestPopup : MonoBehaviour {

    public TMPro.TextMeshPro lb_title;
    public TMPro.TextMeshPro lb_desc;
    public TMPro.TextMeshPro lb_difficulty;
    public tk2dSprite quest_icon;
    public SpriteRenderer npc_icon;
    public SpriteRenderer npc_bg;

    private AEPopup pop;

    void Awake()
    {
        pop = this.GetComponent<AEPopup>();
    }

    public void Show(EncounterInfo quest, RequestDungeonPopupInfo.RequestDungeonPopupInfoResult result)
    {
        lb_title.text = LocalLang.findTextWithStringId(quest.Name);
        lb_desc.text = LocalLang.findTextWithStringId(quest.Description);
        // Only the minimum level is shown, unlike the dungeon popup's min to max range.
        lb_difficulty.text = LocalLang.findTextWithStringId("squad_lvl") + " " + result.minLvl;

        npc_bg.sprite = SpriteManager.findManagerByNameOrAdd("thumbnails").findSpriteByName(quest.LocationImage);

        if (result.npc != null && result.npc.Length > 0)
        {
            Sprite s, m;
            SpriteManager.findManagerByNameOrAdd("npcs").findSpriteAndMaskByName(result.npc, out s, out m);
            ALTEVEL.Utils.SetSplitSprite(npc_icon, new SpriteSplit(s, m));
            ALTEVEL.Utils.print(npc_icon.bounds.extents);

            // The NPC's outer edge sits at x -10.96 or 10.96, inset by half its width; it is
            // raised by half its height and placed slightly toward the camera in z.
            npc_icon.transform.localPosition = new Vector3(result.npc.ToLower().Contains("left") ? -10.96f + npc_icon.bounds.extents.x : 10.96f - npc_icon.bounds.extents.x, npc_icon.bounds.extents.y, -0.001f);
        }

        // Arena quests take their icon before difficulty is checked, and a difficulty not listed
        // here keeps the previous icon.
        if (quest.Type == Saga.Common.QuestType.Arena)
        {
            quest_icon.SetSprite("a161");
        }
        else if (quest.Difficulty == Saga.Common.QuestDifficulty.Normal)
        {
            quest_icon.SetSprite("a158");
        }
        else if (quest.Difficulty == Saga.Common.QuestDifficulty.Hard)
        {
            quest_icon.SetSprite("a160");
        }
        else if (quest.Difficulty == Saga.Common.QuestDifficulty.Expert)
        {
            quest_icon.SetSprite("a159");
        }
        pop.Show();
    }

    public void Hide()
    {
        pop.Hide();
    }
}

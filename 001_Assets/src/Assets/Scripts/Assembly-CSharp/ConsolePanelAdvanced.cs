/*
 * Debug console dialog that switches pages, flips static debug flags and forwards named commands
 * to the game console. Buttons pass a fixed string to ExecuteCommand, and strings it does not know
 * do nothing. On opening, the four toggles are refreshed from the current flag values, so they
 * match changes made elsewhere.
 */
using UnityEngine;
using UnityEngine.UI;

public class ConsolePanelAdvanced : PanelDialog
{
    public Toggle[] tabs;
    public GameObject[] pages;

    public Toggle toggleDebugTargets;
    public Toggle toggleDebugConditions;
    public Toggle toggleDebugEffects;
    public Toggle toggleDebugOther;

    /// <summary>
    /// Activates only the page at idx and hides the rest; an idx outside the array hides every
    /// page.
    /// </summary>
    public void setPage(int idx)
    {
        for (int i = 0; i < pages.Length; i++) 
        {
            pages[i].SetActive(idx == i);
        }
    }

    public void ExecuteCommand(string command)
    {
        switch (command)
        {
            case ("debug"):
                // Each debug case inverts its static flag, so running the same command twice
                // restores the first value.
                GameConsole.isDebugOn = !GameConsole.isDebugOn;
                break;
            case ("debug-targets"):
                BattleSlots.DebugTargets = !BattleSlots.DebugTargets;
                break;
            case ("debug-conditional-actions"):
                BattleConditionsController.debug = !BattleConditionsController.debug;
                break;
            case ("debug-effects"):
                EffectList.debug = !EffectList.debug;
                break;
            case ("reset"):
                // These cases turn a button name into a console command line, including which
                // scene to load.
                GameConsole.Instance.execute("reset");
                break;
            case ("tutorialoff"):
                GameConsole.Instance.execute("tutorial off");
                break;
            case ("tutorialon"):
                GameConsole.Instance.execute("tutorial on");
                break;
            case ("login"):
                GameConsole.Instance.execute("scene scene_login");
                break;
            case ("map"):
                GameConsole.Instance.execute("scene Map");
                break;    
            case ("adventures"):
                GameConsole.Instance.execute("scene Adventures");
                break;             
            case ("battle"):
                GameConsole.Instance.execute("scene scene_pve");
                break;         
            case ("replay"):
                PanelManager.showAllDialogs("popUpReplayConsole");
                break;       
            case ("pvp"):
                // Closes this dialog and the console first, then shows the matchmaking dialog.
                PanelManager.closeAllDialogs("popUpAdvanced");
                GameConsole.Instance.OnClose();
                PanelManager.showAllDialogs("popUpMatchMaking");
                break;
        }
    }

    public override void OnOpenned()
    {
        base.OnOpenned();
        toggleDebugOther.isOn = GameConsole.isDebugOn;
        toggleDebugTargets.isOn = BattleSlots.DebugTargets;
        toggleDebugEffects.isOn = EffectList.debug;
        toggleDebugConditions.isOn = BattleConditionsController.debug;
    }

    public void Close()
    {
        hideDialog();
    }
}

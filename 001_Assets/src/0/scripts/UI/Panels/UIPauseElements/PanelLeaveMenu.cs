using UnityEngine;
using Saga.MapScreen;
using Saga.Battle;

public class PanelLeaveMenu : PanelDialog
{
}

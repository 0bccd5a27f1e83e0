/*
 * Adds nothing to PanelDialog; it only gives this popup its own component type.
 */
using UnityEngine;

public class PanelLeaveMenu : PanelDialog
{
}

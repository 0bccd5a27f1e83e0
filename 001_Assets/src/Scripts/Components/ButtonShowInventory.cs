/*
 * Adds nothing to ButtonToggleable, so it behaves exactly like its base.
 */
using UnityEngine;

public class ButtonShowInventory : ButtonToggleable {
}

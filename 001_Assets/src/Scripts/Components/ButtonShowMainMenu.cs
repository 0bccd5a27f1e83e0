/*
 * Adds nothing to ButtonPushable, so pushing it runs only base behaviour.
 */
using UnityEngine;

public class ButtonShowMainMenu : ButtonPushable {
}

/*
 * Static facade for the on/off flags of touch input layers. When an Input2D instance exists, every
 * call forwards to it. Otherwise a local array of four flags, all initially true, holds the state.
 * The stack calls Push, Pop and PopAll do nothing without Input2D.
 */
using UnityEngine;

public class InputLayers {
    protected static bool[] layerStates = new bool[] { true, true, true, true };
    public const int layerGameController = (int)TouchableLayers.GameController;

    /// <summary>
    /// Without Input2D, a layer outside 0..3 (for example 4 or -1) logs a warning and reads as
    /// inactive.
    /// </summary>
    public static bool getLayerActivity(int layer) {
        if (Input2D.Instance == null) {
            if (layer >= 0 && layer < layerStates.Length) {
                return layerStates[layer];
            } else {
                Debug.LogWarning("Input layer " + layer + " is outside layers range!");
            }
        } else {
            return Input2D.Instance.getLayerActivity(layer);
        }

        return false;
    }

    /// <summary>
    /// Without Input2D, an out-of-range layer is ignored without a warning.
    /// </summary>
    public static void setLayerActivity(int layer, bool act) {
        if (Input2D.Instance == null) {
            if (layer >= 0 && layer < layerStates.Length) {
                layerStates[layer] = act;
            }
        } else {
            Input2D.Instance.setLayerActivity(layer, act);
        }
    }

    /// <summary>
    /// Loops over the local array's length (four) even when forwarding to Input2D, so only layers 0
    /// to 3 are changed.
    /// </summary>
    public static void deactivateLayers() {
        for (int i = 0; i < layerStates.Length; ++i) {
            InputLayers.setLayerActivity(i, false);
        }
    }

    public static void activateLayers() {
        for (int i = 0; i < layerStates.Length; ++i) {
            InputLayers.setLayerActivity(i, true);
        }
    }


    /**
     * Push a new comand layer state stack
     */
    public static void Push(string atag = "") {

        if (Input2D.Instance != null)
            Input2D.Instance.Push(atag);

    }

    /**
     * Pop the topmost command layer state stack
     */
    public static void Pop() {
        if (Input2D.Instance != null)
            Input2D.Instance.Pop();
    }

    /**
     * Pop all command layer state stacks
     */
    public static void PopAll() {
        if (Input2D.Instance != null)
            Input2D.Instance.PopAll();

    }
}

/*
 * Runs in edit mode and holds only a private integer count.
 */
using UnityEngine;


[ExecuteInEditMode]
public class DrawCallsOptimizer : MonoBehaviour {

    int count;

}

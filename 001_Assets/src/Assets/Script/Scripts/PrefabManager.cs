/*
 * Holds only a PrefabManager reference on the object it is attached to.
 */
using UnityEngine;

public class PrefabManagerItem : MonoBehaviour 
{
    public PrefabManager manager;
}

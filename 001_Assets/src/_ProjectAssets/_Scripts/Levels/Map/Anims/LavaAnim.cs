/*
 * Holds a lava prefab reference, and its Awake and Update are empty.
 */
using UnityEngine;

public class LavaAnim : MonoBehaviour
{
	public GameObject lavaSample;

	void Awake()
	{
	}

	void Update()
	{
	}
}

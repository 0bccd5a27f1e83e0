/*
 * Each time the inspector flag is ticked, clears it again.
 */
using UnityEngine;

public class TestDrarifen : MonoBehaviour {

	public bool playAnim;

	void Start () 
	{

	}

	void Update () 
	{
		if(playAnim)
		{
			playAnim = false;
		}
	}
}

/*
 * Unity component whose Start and Update methods have empty bodies.
 */
using UnityEngine;
using ALTEVEL;

public class TestUnitSlotsSwitcher : MonoBehaviour {

	void Start()
	{
	}
	
	void Update () 
	{
		
	}
}

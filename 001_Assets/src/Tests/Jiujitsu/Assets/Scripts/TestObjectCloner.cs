/*
 * Unity component with a single Start method that assigns one local string.
 */
using UnityEngine;

public class TestObjectCloner : MonoBehaviour 
{

	void Start()
	{
		string str = "Some String";
		

	}
}

/*
 * Gathers the names of objects that render during a frame into a static list. The next Update
 * prints and clears that list.
 */
using UnityEngine;
using System.Collections.Generic;
using ALTEVEL;

public class TestWillRender : MonoBehaviour {

	/// <summary>
	/// Static, so all instances share one list and the first Update each frame prints everyone's
	/// names.
	/// </summary>
	static List<string> rendObj = new List<string>();

	
	void Update () 
	{
		if(rendObj.Count != 0)
		{
			Utils.print("LAST FRAME WERE RENDERED : "+string.Join(" , ", rendObj.ToArray()));

			rendObj.Clear();
		}
		

	}

	void OnRenderObject()
	{
		rendObj.Add(name);
	}
}

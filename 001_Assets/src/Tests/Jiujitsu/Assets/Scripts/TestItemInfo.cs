/*
 * Each time the inspector flag is ticked, clears it again.
 */
using UnityEngine;

public class TestItemInfo : MonoBehaviour 
{

	public bool showItemInfo;

	void Update()
	{
		if(showItemInfo)
		{
			showItemInfo = false;
		}
	}
}

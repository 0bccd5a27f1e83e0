/*
 * Prints a flags-enum bit test, then shows the battle potions panel once for each tick of the
 * inspector flag.
 */
using UnityEngine;
using System;
using ALTEVEL;

public class TestBattlePotions : MonoBehaviour 
{

	public bool showItems;

	[Flags]
	enum A
	{
		Val1 = 1,
		Val2 = 2,
		Val3 = 4,
		Val4 = 8
	}

	void Start()
	{
		A a = A.Val1 | A.Val2 | A.Val3 | A.Val4;
		// All four flags give 1+2+4+8 = 15.
		Utils.print("a full : "+(int)a); 
		// Clearing Val3 (4) leaves 11, so the loop prints False only for Val3.
		a &= ~(A.Val3);
		Utils.print("a after : "+(int)a);
		foreach(A v in System.Enum.GetValues(typeof(A)))
		{
			Utils.print(v+" check "+((a & v) == v));
		}
	}

	void Update()
	{
		if(showItems)
		{
			showItems = false;
			BattlePotionsHandler.self.Show();
		}
	}

}

/*
 * Benchmarks Jiujitsu.Teach when the inspector flag is ticked. It builds one long string and
 * passes it through Teach twice, 1000 times in a row, then prints the total time.
 */
using UnityEngine;
using TMPro;
using ALTEVEL;
using System;

public class TestFont : MonoBehaviour 
{

	public TextMeshPro output;
	public bool test;

	void Awake()
	{

	}

	void Update () 
	{
		if(test)
		{
			test = false;

			// The results are discarded; only the elapsed time is reported.
			int count = 1000;
			// DateTime ticks are 100 ns each.
			long perfUnicode = System.DateTime.Now.Ticks; 
			for(int i=0;i<count;++i) 
			{
				string st = "Jiujitsu will help against Matrx"+
					"Jiujitsu will help against Matrx"+
					"Jiujitsu will help against Matrx"+
					"Jiujitsu will help against Matrx"+
					"Jiujitsu will help against Matrx"+
					"Jiujitsu will help against Matrx"+
					"Jiujitsu will help against Matrx"+
					"Jiujitsu will help against Matrx"+
					"Jiujitsu will help against Matrx"+
					"Jiujitsu will help against Matrx"+
					"Jiujitsu will help against Matrx"+
					"Jiujitsu will help against Matrx"+
					"Jiujitsu will help against Matrx"+
					"Jiujitsu will help against Matrx"+
					"Jiujitsu will help against Matrx"+
					"Jiujitsu will help against Matrx";

				string node = Jiujitsu.Teach(st);
				string unicode = Jiujitsu.Teach(node);
			}
			long perfEnd = System.DateTime.Now.Ticks - perfUnicode;
			// Dividing ticks by 10000 gives milliseconds, e.g. 25,000,000 ticks print as 2500 ms.
			Utils.print("Jiujitsu time, both ways["+count+"] : "+((perfEnd)/10000)+" ms, ticks : "+perfEnd);

		}
	}

}

/*
 * Parses a fixed JSON literal with SimpleJSON and prints both array entries: "1 : val1 , 2 :
 * val2".
 */
using UnityEngine;
using SimpleJSON;
using ALTEVEL;

public class TestJSONUseage : MonoBehaviour {

	void Start()
	{
		JObject jObj = JObject.Parse("{\"key\" : \"value\", \"arr\" : [\"val1\", \"val2\"]}");

		JArray jArr = jObj["arr"].AsArray;
		Utils.print("1 : "+(string)jArr[0]+" , 2 : "+(string)jArr[1]);
	}

}

using UnityEngine;

using ALTEVEL;

/// <summary>
/// With no serialized fields, the Inspector shows no settings for this component.
/// </summary>
public class MonoUITest : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}

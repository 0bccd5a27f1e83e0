/*
 * Applies the inspector aspect slider, from 0.1 to 2, to the attached camera only when it changes.
 */
using UnityEngine;

public class TestAspectRation : MonoBehaviour 
{

	[Range(0.1f, 2f)]
	public float aspect = 1;

	/// <summary>
	/// Starts at 1, so the default value 1 is never written.
	/// </summary>
	private float _aspect = 1;

	void Update()
	{
		if(aspect != _aspect)
		{
			_aspect = aspect;
			GetComponent<Camera>().aspect = aspect;
		}
	}

}

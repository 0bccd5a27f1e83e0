/*
 * Stores a list of floats as an asset, created empty on enable when unset.
 */
using UnityEngine;
using System.Collections.Generic;

public class RowAsset : ScriptableObject
{
	public List<float> values;

	void OnEnable()
	{
		if (values == null) {
			values = new List<float>();
		}
	}
}

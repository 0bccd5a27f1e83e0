/*
 * Scrolls a material's main texture offset each frame by speed times delta time, wrapping each
 * axis with % 1. A static registry lets OnEnable skip animating when another enabled instance
 * already uses the same material, unless allowMultiple is set.
 */
using System.Collections.Generic;
using UnityEngine;

public class MaterialOffset : MonoBehaviour
{
	public bool allowMultiple;

	public Vector2 speed;
	public Material mat; //just for readonly purpose 

	bool animate;
	static List<MaterialOffset> items = new List<MaterialOffset>();

	static bool NonIsPlayingThis(MaterialOffset t)
	{
		foreach(MaterialOffset m in items)
		{
			if(m != t && m.enabled && m.mat == t.mat)
				return false;

		}
		return true;
	}

	void Awake()
	{
		items.Add(this);
	}

	void OnDestroy()
	{
		items.Remove(this);
	}

	void OnEnable()
	{
		animate = allowMultiple || NonIsPlayingThis(this);
	}

	void Update()
	{
		if(animate)
		{
			Vector2 o = mat.mainTextureOffset;
			o.x = (o.x + speed.x * Time.deltaTime) % 1;
			o.y = (o.y + speed.y * Time.deltaTime) % 1;
			mat.mainTextureOffset = o;
		}
	}
}

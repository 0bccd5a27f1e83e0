/*
 * Scene controller for the map. It exposes the live instance through static self, and its init
 * enters the map through Chamber.EnterMap after the base initialisation.
 */
using UnityEngine;

public class MapIScene : IScene
{
	public Material rgba_split;

	public static MapIScene self;

	void Awake()
	{
		self = this;
	}

	void OnDestroy()
	{
		self = null;
	}

	public override void update()
	{
		base.update();
	}

	public override void init()
	{
		base.init();

		Chamber.EnterMap();
	}

	public override void OnLoaderVisibilityChanged(bool value)
	{
		base.OnLoaderVisibilityChanged(value);
	}
}

using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The program's start code. The scene files are not part of the project, so what each scene would
/// hold is made here: the objects with the project's components, and only the references and children
/// that the code dereferences. A scene is built by the method named Build_&lt;scene name&gt; (one partial
/// file per scene). Objects are made under inactive roots, their inspector fields set, and the roots
/// activated at the end, so that Awake and OnEnable see a whole scene as Unity's loader gives it.
/// </summary>
public static partial class SceneBuilder
{
	/// <summary>The scenes by build index; scene 0 is the boot scene.</summary>
	public static readonly string[] Scenes = { SceneIDs.Login, SceneIDs.Map, SceneIDs.PVE, "City", "Guilds", "EventLog", "Lore", "LiveEvents", "Auction", "UnitInfo", "PlayerInfo" };

	static readonly List<GameObject> roots = new List<GameObject>();

	/// <summary>
	/// Hands the loading of scenes to the Unity stand-in and makes the prefabs and assets that the code
	/// loads with Resources.Load (called once by the host): every Register_&lt;part&gt; method runs.
	/// </summary>
	public static void Install()
	{
		Host.Scenes = Scenes;
		Host.SceneLoader = Load;
		foreach (MethodInfo register in typeof(SceneBuilder).GetMethods(BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public))
			if (register.Name.StartsWith("Register_"))
				register.Invoke(null, null);
	}

	/// <summary>Builds the scene of the given name.</summary>
	public static void Load(string name)
	{
		MethodInfo build = typeof(SceneBuilder).GetMethod("Build_" + name, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public);
		Action test = build == null ? TestScene(name) : null;
		if (build == null && test == null)
		{
			Debug.LogError("Scene '" + name + "' couldn't be loaded: the start code does not build it");
			return;
		}
		roots.Clear();
		if (test != null) test(); else build.Invoke(null, null);
		foreach (GameObject root in roots.ToArray())
			root.SetActive(true);
		roots.Clear();
	}

	/// <summary>An inactive root object of the scene being built; it is activated when the scene is whole.</summary>
	public static GameObject Root(string name, params Type[] components)
	{
		var go = new GameObject(name);
		go.SetActive(false);
		roots.Add(go);
		foreach (Type t in components)
			go.AddComponent(t);
		return go;
	}

	/// <summary>A child object with the given components.</summary>
	public static GameObject Child(GameObject parent, string name, params Type[] components)
	{
		var go = new GameObject(name);
		go.transform.SetParent(parent.transform, false);
		foreach (Type t in components)
			go.AddComponent(t);
		return go;
	}

	/// <summary>A child object with one component, returned.</summary>
	public static T Child<T>(GameObject parent, string name) where T : Component
	{
		return Child(parent, name, typeof(T)).GetComponent<T>();
	}
}

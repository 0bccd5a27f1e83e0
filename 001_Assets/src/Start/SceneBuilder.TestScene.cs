using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

// Test scenes: a scene named after a MonoBehaviour (the test and debug behaviours) holds a main camera,
// one object with that behaviour and what it requires, the inspector fields it dereferences (a child per
// Component or GameObject field, as Unity's serializer gives empty strings, arrays and lists), and an IScene.
public static partial class SceneBuilder
{
	// Inspector values that a behaviour needs to show its effect (arrays it indexes, assets it reads).
	static readonly Dictionary<string, Action<MonoBehaviour>> testSettings = new Dictionary<string, Action<MonoBehaviour>>
	{
		{ "BoomBeachClouds", b => { var c = (BoomBeachClouds)b; c.left = Children(b, "left", 4); c.right = Children(b, "right", 4); } },
		{ "MatrixSkyTest", b => { var m = (MatrixSkyTest)b; m.texMaps = new[] { Checker(4), Checker(2) }; m.sample.gameObject.AddComponent<MeshRenderer>(); } },
		{ "UnitSlotsSwaper", b => { var s = (UnitSlotsSwaper)b; s.slotSize = Vector2.one * 2; s.slots = Children(b, "slot", 2); for (int i = 0; i < 2; i++) { s.slots[i].position = new Vector3(i * 3 - 1.5f, 0, 0); Child<SpriteRenderer>(s.slots[i].gameObject, "sprite").sprite = new Sprite { name = "sprite" + i }; } } },
		{ "RotationTrail", b => { var r = (RotationTrail)b; r.count = 3; r.speed = r.speed2 = Vector3.one * 90; Child(r.trail.gameObject, "spark"); } },
		{ "TestColorDodge", b => { b.GetComponent<MeshFilter>().sharedMesh = new Mesh(); b.GetComponent<Renderer>().material = new Material(); ((TestColorDodge)b).newMat = new Material(); } },
		{ "EventTestButton", b => roots.First(r => r.name == "EventTest").AddComponent<Animation>() },
		// the battle pack's url: the placeholder bundle shipped with the start code (nothing is fetched)
		{ "TestAssetBundles", b => ((TestAssetBundles)b).url = PlaceholderBundle },
		{ "CachingLoadExample", b => ((CachingLoadExample)b).BundleURL = PlaceholderBundle },
		{ "NonCachingLoadExample", b => ((NonCachingLoadExample)b).BundleURL = PlaceholderBundle },
		// the two lists load at start, five rows in view, the horizontal one's rows with their label; the vertical one's count
		{ "TestReusableScrollView", b => { var t = (TestReusableScrollView)b; t.count = 10; t.scrollViewH.horizontal = true; Child<tk2dTextMesh>(t.scrollViewH.rowSample, "label"); foreach (AEScrollViewHandler h in new[] { t.scrollView, t.scrollViewH }) { h.loadAtStart = true; h.ScrollView.VisibleAreaLength = 5; } } },
		// the bools a tester ticks while playing (the shake's extent and rounds, the boot scene to load)
		{ "TestFont", b => Tick(() => ((TestFont)b).test = true) },
		{ "TestShaking", b => { var t = (TestShaking)b; t.ext = new Vector3(0.5f, 0.5f, 0); t.time = 1; t.rounds = 3; Tick(() => t.shake = true); } },
		{ "TesSceneLoad", b => { var t = (TesSceneLoad)b; t.loadScene = SceneIDs.Login; Tick(() => t.load = true); } },
		// the Map's top menu, in place of the bare AETopMenu singleton, for a logged-in player
		{ "TestIAP", b => { GameObject bare = roots.First(r => r.name == "AETopMenu"); roots.Remove(bare); UnityEngine.Object.DestroyImmediate(bare); BuildTopMenu(Root("Top")); LogInSaved(); } },
	};

	// Behaviours tested where the game holds them, rather than in a scene of their own.
	static readonly Dictionary<string, Action<Type>> testHosts = new Dictionary<string, Action<Type>>
	{
		// the Vault chamber entered by a logged-in player (the Map loaded for it), and the viewer's TestStart there
		{ "ItemsDropViewer", t => { LogInSaved(); SceneManager.sharedManager.userData = "Vault"; Build_Map(); When(() => SceneVault.self.Active, ItemsDropViewer.TestStart); } },
		// the debuggers that listen to a battle: the battle scene started alone (its console battle), they in the battle it loads
		{ "BattleDebugger", InBattle }, { "BattleActionsDebugger", InBattle }, { "LocationController", InBattle },
	};

	/// <summary>
	/// Builds the battle scene and adds the behaviour on its own object once the PVE level has
	/// loaded.
	/// </summary>
	static void InBattle(Type type)
	{
		Build_scene_pve();
		When(() => Application.loadedLevelName == SceneIDs.PVE, () => new GameObject(type.Name).AddComponent(type));
	}

	// Does what a tester does while playing, at the start of the first frame at which the condition holds.
	static void When(Func<bool> condition, Action action)
	{
		Action check = null;
		// Unsubscribes before acting, so the action runs at most once. If the condition never
		// holds, the check keeps running every frame.
		check = () => { if (!condition()) return; Host.BeforeFrame -= check; action(); };
		Host.BeforeFrame += check;
	}

	// A tester's tick of an inspector bool, after the first second of play.
	static void Tick(Action tick)
	{
		// Time.timeSinceLevelLoad restarts at each level load, so the tick waits for 1 s into the
		// level that is current.
		When(() => Time.timeSinceLevelLoad >= 1, tick);
	}

	static string PlaceholderBundle { get { return "file://" + System.IO.Path.Combine(Resources.Folder, "dead_forest_swamp.unity3d"); } }

	/// <summary>The builder of the test scene of the behaviour of that name, or null when no MonoBehaviour has it.</summary>
	static Action TestScene(string name)
	{
		// Matches by simple name and takes the first hit when namespaces share a name. Abstract
		// and open generic types are excluded because AddComponent cannot create them.
		Type type = typeof(SceneBuilder).Assembly.GetTypes().FirstOrDefault(t => t.Name == name && typeof(MonoBehaviour).IsAssignableFrom(t) && !t.IsAbstract && !t.IsGenericTypeDefinition);
		if (type == null) return null;
		Action<Type> host;
		// Hosted behaviours get their host's scene instead of a bare scene.
		if (testHosts.TryGetValue(name, out host)) return () => host(type);
		return () =>
		{
			GameObject cam = Root("Main Camera", typeof(Camera));
			cam.tag = "MainCamera";
			cam.transform.position = new Vector3(0, 0, -10);
			GameObject go = Root(name);
			var b = (MonoBehaviour)go.AddComponent(type);
			foreach (Type c in ComponentsRead(type))
				if (go.GetComponent(c) == null && !c.IsAbstract)
					go.AddComponent(typeof(Collider).IsAssignableFrom(c) || typeof(Collider2D).IsAssignableFrom(c) ? typeof(BoxCollider2D) : c);
			// tk2dUIItem and OnMouseDown receive input only through a collider.
			if (go.GetComponent<Collider2D>() == null && (go.GetComponent<tk2dUIItem>() != null || type.GetMethod("OnMouseDown", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public) != null))
				go.AddComponent<BoxCollider2D>();
			// The behaviour starts at depth 0 and singletons at 1. Since Fill nests component
			// children while depth < 3, singletons get one level less.
			Fill(b, cam.GetComponent<Camera>(), 0);
			// Distinct makes one root per singleton type, even when it is read several times.
			foreach (Type single in SingletonsRead(type).Distinct())
				Fill(Root(single.Name, single).GetComponent(single), cam.GetComponent<Camera>(), 1);
			Action<MonoBehaviour> settings;
			// Runs after Fill, because some settings use filled fields such as RotationTrail.trail
			// or the scroll views of TestReusableScrollView.
			if (testSettings.TryGetValue(name, out settings)) settings(b);
			if (!(b is IScene)) Root("IScene", typeof(IScene));
		};
	}

	/// <summary>Sets the inspector fields left null as Unity's serializer and a scene author would.</summary>
	static void Fill(Component owner, Camera cam, int depth)
	{
		// Walks base types only while they belong to this assembly, which stops before Unity's own
		// classes.
		for (Type t = owner.GetType(); t != null && t.Assembly == typeof(SceneBuilder).Assembly; t = t.BaseType)
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				// Skips fields that are readonly, NonSerialized, private without SerializeField,
				// or already set. Fields with HideInInspector are left untouched as well.
				if (f.IsInitOnly || f.IsNotSerialized || f.IsDefined(typeof(HideInInspector), false) || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false)) || f.GetValue(owner) != null) continue;
				Type ft = f.FieldType;
				object v = null;
				if (ft == typeof(Camera)) v = cam;
				else if (ft == typeof(GameObject) || ft == typeof(Transform)) { GameObject c = Child(owner.gameObject, f.Name); v = ft == typeof(Transform) ? (object)c.transform : c; }
				else if (typeof(Component).IsAssignableFrom(ft) && !ft.IsAbstract && depth < 3)
				{
					Component c = Child(owner.gameObject, f.Name, ft).GetComponent(ft);
					Fill(c, cam, depth + 1);
					v = c;
				}
				else if (ft == typeof(string)) v = "";
				else if (ft.IsArray) v = Array.CreateInstance(ft.GetElementType(), new int[ft.GetArrayRank()]);
				else if (ft.IsClass && !typeof(UnityEngine.Object).IsAssignableFrom(ft) && !typeof(Delegate).IsAssignableFrom(ft) && ft.IsDefined(typeof(SerializableAttribute), false) && ft.GetConstructor(Type.EmptyTypes) != null) v = Activator.CreateInstance(ft);
				if (v != null) f.SetValue(owner, v);
			}
	}

	/// <summary>The component types that the behaviour's own methods read from its object (this.GetComponent&lt;T&gt;()).</summary>
	static IEnumerable<Type> ComponentsRead(Type type)
	{
		foreach (var call in Calls(type))
		{
			var m = call.Value as MethodInfo;
			// call.Key marks a call that follows ldarg.0, so only this.GetComponent<T>() counts,
			// not GetComponent on other objects.
			if (m != null && m.Name == "GetComponent" && call.Key && m.IsGenericMethod && typeof(Component).IsAssignableFrom(m.GetGenericArguments()[0]))
				yield return m.GetGenericArguments()[0];
		}
	}

	/// <summary>The scene's singletons that the behaviour reads (X.Instance / X.self of a MonoBehaviour of the project that sets it in its Awake).</summary>
	static IEnumerable<Type> SingletonsRead(Type type)
	{
		foreach (var call in Calls(type))
		{
			Type d = call.Value.DeclaringType;
			var m = call.Value as MethodInfo;
			var f = call.Value as FieldInfo;
			// Accepts a static Instance or self, as a property getter or a field, declared by
			// another non-abstract MonoBehaviour of the same assembly that has an Awake.
			if (((m != null && m.IsStatic) || (f != null && f.IsStatic)) && (call.Value.Name == "get_Instance" || call.Value.Name == "get_self" || call.Value.Name == "self" || call.Value.Name == "Instance") && d != type && typeof(MonoBehaviour).IsAssignableFrom(d) && !d.IsAbstract
				&& d.Assembly == type.Assembly && d.GetMethod("Awake", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public) != null)
				yield return d;
		}
	}

	/// <summary>The methods called and static fields read by the type's own methods (and its project bases'), each with whether it follows ldarg.0 (this).</summary>
	static IEnumerable<KeyValuePair<bool, MemberInfo>> Calls(Type type)
	{
		for (Type t = type; t != null && t.Assembly == typeof(SceneBuilder).Assembly; t = t.BaseType)
			foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				MethodBody body = m.GetMethodBody();
				byte[] il = body != null ? body.GetILAsByteArray() : new byte[0];
				// The scan goes byte by byte instead of instruction by instruction. It starts at 1
				// so the byte before each match can be checked, and i + 4 < length keeps the
				// 4-byte token inside the array.
				for (int i = 1; i + 4 < il.Length; i++)
				{
					if (il[i] != 0x28 && il[i] != 0x6F && il[i] != 0x7E) continue; // call, callvirt, ldsfld
					MemberInfo called = null;
					// Tokens that fail to resolve are ignored.
					try { called = t.Module.ResolveMember(BitConverter.ToInt32(il, i + 1)); } catch (Exception) { }
					if (called != null) yield return new KeyValuePair<bool, MemberInfo>(il[i - 1] == 0x02, called);
				}
			}
	}

	static Transform[] Children(MonoBehaviour b, string name, int count)
	{
		// The children are named name0 through name(count - 1).
		return Enumerable.Range(0, count).Select(i => Child(b.gameObject, name + i).transform).ToArray();
	}

	// A blank checker map (white and grey texels).
	static Texture2D Checker(int size)
	{
		var tex = new Texture2D(size, size);
		for (int x = 0; x < size; x++)
			for (int y = 0; y < size; y++)
				tex.SetPixel(x, y, (x + y) % 2 == 0 ? Color.white : Color.gray);
		return tex;
	}
}

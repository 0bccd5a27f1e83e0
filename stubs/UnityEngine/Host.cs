// Stand-in: the part of the Unity player that the host (example/) and the tests drive.
// Not a Unity API. It keeps the world (objects, pending Start calls, coroutines, invokes, destroys),
// runs frames the way Unity orders them, hands Application.LoadLevel to the scene loader that
// the host gives it, and lets other stand-ins (App42) deliver their answers on a frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Host
	{
		/// <summary>Builds the scene of the given name (set by the host from the program's start code).</summary>
		public static Action<string> SceneLoader;

		/// <summary>Scene names by build index, for Application.LoadLevel(int).</summary>
		public static string[] Scenes = new string[0];

		/// <summary>Runs at the start of every frame, before any Update.</summary>
		public static event Action BeforeFrame;

		/// <summary>The fixed time step of one frame, so that runs repeat.</summary>
		public static float FrameTime = 1f / 30f;

		/// <summary>The label of the GUI button the host clicks: the next GUI.Button drawn with it (spaces and line breaks as one space) returns true.</summary>
		public static string GuiClick;

		/// <summary>The text the host types into an OnGUI text field: the next GUI.TextField drawn returns it.</summary>
		public static string GuiTyped;

		/// <summary>The texts the OnGUI calls of the last frame drew.</summary>
		public static readonly List<string> GuiTexts = new List<string>();

		internal class Invocation { public MonoBehaviour owner; public string method; public float at, repeat; }

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		internal static readonly List<Object> toDestroy = new List<Object>();
		internal static string pendingLevel;
		internal static AsyncOperation pendingOp;
		static bool inFrame;

		/// <summary>Runs one frame: BeforeFrame, time, Start, FixedUpdate, Update, Invoke, coroutines, LateUpdate, OnGUI, end of frame, destroys, level load.</summary>
		public static void Frame()
		{
			inFrame = true;
			try
			{
				if (BeforeFrame != null)
					BeforeFrame();
				Time.Step(FrameTime);
				foreach (MonoBehaviour b in Runnable()) StartOnce(b);
				while (Time.fixedTime + Time.fixedDeltaTime <= Time.time)
				{
					Time.fixedTime += Time.fixedDeltaTime;
					foreach (MonoBehaviour b in Runnable()) if (b.started) Call(b, "FixedUpdate");
				}
				foreach (MonoBehaviour b in Runnable()) { StartOnce(b); if (Runs(b)) Call(b, "Update"); }
				foreach (Invocation i in invokes.ToArray())
				{
					if (i.owner == null) { invokes.Remove(i); continue; }
					if (Time.time < i.at || !invokes.Contains(i)) continue;
					if (i.repeat > 0) i.at += i.repeat; else invokes.Remove(i);
					MethodInfo mi = FindMethod(i.owner.GetType(), i.method, 0);
					if (mi == null) Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.method + " couldn't be called.");
					else Invoke(i.owner, mi, null);
				}
				StepCoroutines(false);
				foreach (MonoBehaviour b in Runnable()) if (b.started) Call(b, "LateUpdate");
				GuiTexts.Clear();
				foreach (MonoBehaviour b in Runnable()) if (b.started) Call(b, "OnGUI");
				StepCoroutines(true);
				while (toDestroy.Count > 0)
				{
					Object o = toDestroy[0];
					toDestroy.RemoveAt(0);
					DestroyNow(o);
				}
			}
			finally { inFrame = false; }
			if (pendingLevel != null) LoadLevel(pendingLevel, pendingOp);
		}

		/// <summary>Runs the given number of frames.</summary>
		public static void Run(int frames)
		{
			for (int i = 0; i < frames; i++)
				Frame();
		}

		/// <summary>Destroys the scene's objects (kept ones too), forgets every object, coroutine, invoke, the loaded level and the time (tests).</summary>
		public static void Reset()
		{
			foreach (GameObject g in SceneObjects().Where(g => g.transform.parent == null)) DestroyNow(g);
			objects.Clear(); behaviours.Clear(); coroutines.Clear(); invokes.Clear(); toDestroy.Clear();
			pendingLevel = null; pendingOp = null; GuiClick = GuiTyped = null; GuiTexts.Clear();
			Application.loadedLevelName = "";
			Time.Reset();
			Random.InitState(0);
		}

		/// <summary>The object of the given name, active or not, in the scene (first made first).</summary>
		public static GameObject FindObject(string name) { return SceneObjects().FirstOrDefault(g => g.name == name); }

		internal static IEnumerable<GameObject> SceneObjects() { return objects.Where(g => !g.destroyed && !g.transform.root.gameObject.isAsset).ToArray(); }

		static MonoBehaviour[] Runnable() { return behaviours.Where(Runs).ToArray(); }
		static bool Runs(MonoBehaviour b) { return !b.destroyed && b.enabled && b.gameObject.live; }

		static void StartOnce(MonoBehaviour b)
		{
			if (b.started || !Runs(b)) return;
			b.started = true;
			MethodInfo mi = FindMethod(b.GetType(), "Start", 0);
			if (mi == null) return;
			var routine = Invoke(b, mi, null) as IEnumerator;
			if (routine != null) StartCoroutine(b, routine, "Start");
		}

		static void StepCoroutines(bool endOfFrame)
		{
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (c.owner == null) { c.done = true; coroutines.Remove(c); continue; }
				if (endOfFrame ? !c.endOfFrame || c.done : !c.Ready) continue;
				c.Step();
				if (c.done) coroutines.Remove(c);
			}
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string method)
		{
			if (routine == null) return null;
			var c = new Coroutine { owner = owner, root = routine, method = method };
			if (!owner.gameObject.live) { Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!"); c.done = true; return c; }
			c.stack.Push(routine);
			coroutines.Add(c);
			c.Step();
			if (c.done) coroutines.Remove(c);
			return c;
		}

		// ---- lifecycle ----
		static readonly Dictionary<string, MethodInfo> methodCache = new Dictionary<string, MethodInfo>();

		/// <summary>The instance method of that name and parameter count, public or not, declared on the type or a base.</summary>
		internal static MethodInfo FindMethod(Type type, string name, int paramCount)
		{
			string key = type.FullName + "|" + name + "|" + paramCount;
			MethodInfo mi;
			if (methodCache.TryGetValue(key, out mi)) return mi;
			for (Type t = type; t != null && mi == null; t = t.BaseType)
				mi = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(m => m.Name == name && m.GetParameters().Length == paramCount && !m.IsGenericMethodDefinition);
			methodCache[key] = mi;
			return mi;
		}

		internal static object Invoke(object target, MethodInfo mi, object[] args)
		{
			try { return mi.Invoke(target, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
		}

		/// <summary>Calls a message (Awake, Update, OnDestroy...) if the object's class has it.</summary>
		internal static void Call(object target, string name, params object[] args)
		{
			MethodInfo mi = FindMethod(target.GetType(), name, args.Length);
			if (mi != null) Invoke(target, mi, args.Length == 0 ? null : args);
		}

		internal static void Wake(MonoBehaviour b)
		{
			if (!b.awoken)
			{
				b.awoken = true;
				behaviours.Add(b);
				Call(b, "Awake");
			}
			if (b.enabled && !b.enableCalled && !b.destroyed && b.gameObject.live)
			{
				b.enableCalled = true;
				Call(b, "OnEnable");
			}
		}

		internal static void Disable(MonoBehaviour b)
		{
			if (!b.enableCalled) return;
			b.enableCalled = false;
			Call(b, "OnDisable");
		}

		/// <summary>The object and its descendants (with activeOnly, only those whose own active flag is set).</summary>
		static IEnumerable<GameObject> Tree(GameObject g, bool activeOnly)
		{
			yield return g;
			foreach (Transform t in g.transform.children.ToArray())
				if (!activeOnly || t.gameObject.activeSelf)
					foreach (GameObject c in Tree(t.gameObject, activeOnly)) yield return c;
		}

		/// <summary>The object's hierarchy became active (Awake, OnEnable) or inactive (OnDisable, coroutines stop).</summary>
		internal static void ActivationChanged(GameObject g, bool activated)
		{
			foreach (GameObject o in Tree(g, true).ToArray())
				foreach (MonoBehaviour b in o.components.OfType<MonoBehaviour>().ToArray())
				{
					if (activated) { if (o.live) Wake(b); continue; }
					Disable(b);
					coroutines.RemoveAll(c => c.owner == b && c.Stop());
				}
		}

		internal static void DestroyNow(Object o)
		{
			if (o.destroyed) return;
			var g = o as GameObject;
			if (g != null)
			{
				if (g.live) ActivationChanged(g, false);
				if (g.transform.parent != null) g.transform.parent.children.Remove(g.transform);
				foreach (GameObject x in Tree(g, false).ToArray())
				{
					foreach (Component c in x.components.ToArray()) DestroyComponent(c);
					x.destroyed = true;
					objects.Remove(x);
				}
				return;
			}
			var comp = o as Component;
			if (comp != null) { comp.gameObject.components.Remove(comp); DestroyComponent(comp); return; }
			Call(o, "OnDisable");
			Call(o, "OnDestroy");
			o.destroyed = true;
		}

		static void DestroyComponent(Component c)
		{
			var b = c as MonoBehaviour;
			if (b != null)
			{
				Disable(b);
				coroutines.RemoveAll(x => x.owner == b && x.Stop());
				invokes.RemoveAll(i => i.owner == b);
				if (b.awoken) Call(b, "OnDestroy");
				behaviours.Remove(b);
			}
			c.destroyed = true;
		}

		/// <summary>Application.LoadLevel: within a frame the level loads at its end; outside, at once.</summary>
		internal static void RequestLevel(string name, AsyncOperation op)
		{
			if (inFrame) { pendingLevel = name; pendingOp = op; }
			else LoadLevel(name, op);
		}

		static void LoadLevel(string name, AsyncOperation op)
		{
			pendingLevel = null; pendingOp = null;
			foreach (GameObject g in SceneObjects().Where(g => g.transform.parent == null && !g.keepOnLoad).ToArray()) DestroyNow(g);
			Application.loadedLevelName = name;
			Time.levelLoadTime = Time.time;
			if (SceneLoader != null) SceneLoader(name);
			else Debug.LogError("Host.SceneLoader is not set; level '" + name + "' is empty.");
			if (op != null) op.isDone = true;
		}

		// ---- Instantiate ----
		internal static Object Clone(Object original, Tuple<Vector3, Quaternion> at)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original as GameObject ?? (original is Component ? ((Component)original).gameObject : null);
			var map = new Dictionary<object, object>();
			if (src == null)
			{
				Object copy;
				if (original is ScriptableObject)
				{
					copy = (Object)Activator.CreateInstance(original.GetType(), true);
					map[original] = copy;
					CopyFields(original, copy, map, 0);
				}
				else copy = original.ShallowCopy();
				copy.name = original.name + "(Clone)";
				if (copy is ScriptableObject) { Call(copy, "Awake"); Call(copy, "OnEnable"); }
				return copy;
			}
			var pairs = new List<KeyValuePair<Component, Component>>();
			GameObject root = CloneTree(src, map, pairs);
			root.name = src.name + "(Clone)";
			root.transform.localPosition = at != null ? at.Item1 : src.transform.position;
			root.transform.localRotation = at != null ? at.Item2 : src.transform.rotation;
			foreach (var p in pairs) CopyFields(p.Key, p.Value, map, 0);
			if (root.live) ActivationChanged(root, true);
			return (Object)map[original];
		}

		static GameObject CloneTree(GameObject src, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			var dst = new GameObject(src.name) { active = src.active, layer = src.layer, tag = src.tag };
			dst.UseTransform(src.transform.GetType());
			map[src] = dst;
			map[src.transform] = dst.transform;
			dst.transform.localPosition = src.transform.localPosition;
			dst.transform.localRotation = src.transform.localRotation;
			dst.transform.localScale = src.transform.localScale;
			foreach (Component c in src.components)
			{
				if (c is Transform || c.destroyed) continue;
				var n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.go = dst;
				var b = c as Behaviour;
				if (b != null) ((Behaviour)n).enabled = b.enabled;
				dst.components.Add(n);
				map[c] = n;
				pairs.Add(new KeyValuePair<Component, Component>(c, n));
			}
			foreach (Transform t in src.transform.children)
			{
				GameObject child = CloneTree(t.gameObject, map, pairs);
				child.transform.parentT = dst.transform;
				dst.transform.children.Add(child.transform);
			}
			return dst;
		}

		static readonly Assembly standIns = typeof(Host).Assembly;

		/// <summary>Copies what Unity serializes (public or [SerializeField] fields; all fields of stand-in types), remapping references into the clone.</summary>
		static void CopyFields(object from, object to, Dictionary<object, object> map, int depth)
		{
			for (Type t = from.GetType(); t != null && t != typeof(Object) && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(object); t = t.BaseType)
			{
				bool standIn = t.Assembly == standIns;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!standIn && (f.IsInitOnly || f.IsNotSerialized || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false)))) continue;
					object v;
					if (CopyValue(f.GetValue(from), map, depth, standIn, out v)) f.SetValue(to, v);
				}
			}
		}

		static bool CopyValue(object v, Dictionary<object, object> map, int depth, bool any, out object result)
		{
			result = v;
			if (v == null || v is string || v.GetType().IsValueType) return true;
			object mapped;
			if (v is Object) { if (map.TryGetValue(v, out mapped)) result = mapped; return true; }
			Type type = v.GetType();
			if (depth > 7) return any;
			if (type.IsArray)
			{
				var a = (Array)v;
				var n = Array.CreateInstance(type.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) { object e; if (CopyValue(a.GetValue(i), map, depth + 1, true, out e)) n.SetValue(e, i); }
				result = n;
				return true;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				var n = (IList)Activator.CreateInstance(type);
				foreach (object x in (IList)v) { object e; CopyValue(x, map, depth + 1, true, out e); n.Add(e); }
				result = n;
				return true;
			}
			if (type.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(type) && (type.Namespace == null || !type.Namespace.StartsWith("System")))
			{
				object n = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
					? Activator.CreateInstance(type, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
				CopyFields(v, n, map, depth + 1);
				result = n;
				return true;
			}
			return any;
		}
	}
}

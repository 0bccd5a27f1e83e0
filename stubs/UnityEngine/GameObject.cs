// Stand-in for UnityEngine.GameObject and Component: components, activation, messages, lookup by name.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public sealed partial class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool active = true, isAsset, keepOnLoad;
		public int layer;
		/// <summary>
		/// Any string is taken as a tag in this stub, whereas Unity throws when a tag not defined
		/// in its tag list is set.
		/// </summary>
		public string tag = "Untagged";
		public Transform transform { get; private set; }

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform();
			transform.go = this;
			components.Add(transform);
			Host.objects.Add(this);
		}

		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		internal bool live { get { return !destroyed && activeInHierarchy && !transform.root.gameObject.isAsset; } }

		public void SetActive(bool value)
		{
			if (value == active) return;
			bool was = live;
			active = value;
			if (live != was) Host.ActivationChanged(this, !was);
		}

		public Component AddComponent(Type type)
		{
			if (typeof(Transform).IsAssignableFrom(type)) return UseTransform(type);
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type t in new[] { r.m_Type0, r.m_Type1 })
					if (t != null && GetComponent(t) == null) AddComponent(t);
			var c = (Component)Activator.CreateInstance(type, true);
			if (c is MonoBehaviour) Serialized.FillDefaults(c);
			c.go = this;
			components.Add(c);
			var mb = c as MonoBehaviour;
			if (mb != null && live) Host.Wake(mb);
			return c;
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component GetComponent(Type type) { return components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed); }
		public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(c => !(c as Object).destroyed); }
		public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }
		public T GetComponentInChildren<T>(bool includeInactive = false) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			var found = new List<T>();
			Collect(found, includeInactive);
			return found.ToArray();
		}
		void Collect<T>(List<T> found, bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy) return;
			found.AddRange(GetComponents<T>());
			foreach (Transform t in transform.children) t.gameObject.Collect(found, includeInactive);
		}
		public T GetComponentInParent<T>()
		{
			// Inactive objects are searched here too, while Unity's GetComponentInParent returns
			// components only from active objects.
			for (Transform t = transform; t != null; t = t.parent)
			{
				T c = t.gameObject.GetComponent<T>();
				if (c != null) return c;
			}
			return default(T);
		}

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool received = false;
			// Messages reach inactive objects in this stub; Unity sends no messages to inactive
			// objects.
			foreach (MonoBehaviour mb in components.OfType<MonoBehaviour>().ToArray())
			{
				MethodInfo mi = Host.FindMethod(mb.GetType(), methodName, value == null ? 0 : 1);
				if (mi == null) mi = Host.FindMethod(mb.GetType(), methodName, value == null ? 1 : 0);
				if (mi == null) continue;
				received = true;
				var p = mi.GetParameters();
				Host.Invoke(mb, mi, p.Length == 0 ? null : new[] { value });
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		/// <summary>The active object of the given name; "a/b" names a path of parents.</summary>
		public static GameObject Find(string name)
		{
			string[] path = name.Trim('/').Split('/');
			foreach (GameObject go in Host.SceneObjects())
			{
				if (!go.activeInHierarchy || go.name != path[path.Length - 1]) continue;
				Transform t = go.transform;
				int i = path.Length - 2;
				for (; i >= 0; i--) { t = t.parent; if (t == null || t.name != path[i]) break; }
				if (i < 0 && (!name.StartsWith("/") || t.parent == null)) return go;
			}
			return null;
		}
	}

	public partial class Component : Object
	{
		internal GameObject go;
		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go != null ? go.transform : null; } }
		public string tag { get { return go.tag; } set { go.tag = value; } }
		internal override string GetName() { return go != null ? go.name : ""; }
		internal override void SetName(string value) { if (go != null) go.name = value; }
		public Component GetComponent(Type type) { return go.GetComponent(type); }
		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive = false) { return go.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return go.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return go.GetComponentInParent<T>(); }
	}

	public partial class Behaviour : Component
	{
		bool isEnabled = true;
		public bool enabled
		{
			get { return isEnabled; }
			set
			{
				if (value == isEnabled) return;
				isEnabled = value;
				var mb = this as MonoBehaviour;
				if (mb == null || !mb.awoken || go == null || !go.live) return;
				if (value) Host.Wake(mb); else Host.Disable(mb);
			}
		}
		public bool isActiveAndEnabled { get { return isEnabled && go != null && go.activeInHierarchy; } }
	}
}

// Stand-in for UnityEngine.GameObject: adding a RectTransform replaces the object's Transform, as in Unity.
using System;

namespace UnityEngine
{
	public sealed partial class GameObject
	{
		internal Transform UseTransform(Type type)
		{
			Transform old = transform;
			if (type.IsInstanceOfType(old)) return old;
			var t = (Transform)Activator.CreateInstance(type, true);
			t.go = this;
			t.localPosition = old.localPosition; t.localRotation = old.localRotation; t.localScale = old.localScale;
			t.parentT = old.parentT;
			if (old.parentT != null) old.parentT.children[old.parentT.children.IndexOf(old)] = t;
			foreach (Transform c in old.children) { c.parentT = t; t.children.Add(c); }
			components[components.IndexOf(old)] = t;
			transform = t;
			return t;
		}
	}
}

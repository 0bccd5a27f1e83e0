// Stand-in for Unity's serialization defaults: a script's serialized fields (public, or marked
// [SerializeField]) are never null after Unity makes the component: an array or list field is
// empty and a string field is "".
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
	static class Serialized
	{
		public static void FillDefaults(object o)
		{
			for (Type t = o.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.GetValue(o) != null) continue;
					if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) continue;
					if (f.IsDefined(typeof(NonSerializedAttribute), true)) continue;
					Type ft = f.FieldType;
					if (ft == typeof(string)) f.SetValue(o, "");
					else if (ft.IsArray && ft.GetArrayRank() == 1) f.SetValue(o, Array.CreateInstance(ft.GetElementType(), 0));
					else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(System.Collections.Generic.List<>)) f.SetValue(o, Activator.CreateInstance(ft));
				}
		}
	}
}

// Stand-in for the UnityEngine inspector/editor attributes the project's files use.
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)] public partial class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)] public partial class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public partial class ExecuteInEditMode : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public partial class RangeAttribute : Attribute
	{
		/// <summary>
		/// Bounds are dropped here; Unity's RangeAttribute keeps them in min and max fields.
		/// </summary>
		public RangeAttribute(float min, float max) { }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public partial class RequireComponent : Attribute
	{
		public Type m_Type0, m_Type1;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
		public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
	}
}

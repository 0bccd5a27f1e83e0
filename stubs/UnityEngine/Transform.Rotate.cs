// Stand-in for UnityEngine.Transform, members the core stand-in lacks: Rotate (self space) and IsChildOf.
namespace UnityEngine
{
	public partial class Transform
	{
		public void Rotate(Vector3 eulers) { localRotation = localRotation * Quaternion.Euler(eulers); }
		public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z)); }
		/// <summary>True if this is the given transform or below it.</summary>
		public bool IsChildOf(Transform p) { for (Transform t = this; t != null; t = t.parentT) if (t == p) return true; return false; }
	}
}

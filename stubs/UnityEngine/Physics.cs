// Stand-in for UnityEngine physics components: colliders give their bounds from the transform
// and answer point tests; a rigidbody takes forces and does nothing with them. No simulation.
namespace UnityEngine
{
	public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

	public class Rigidbody : Component
	{
		public void AddForce(Vector3 force, ForceMode mode) { }
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}


	public class Collider2D : Behaviour
	{
		public Vector2 offset;
		public virtual Bounds bounds { get { return new Bounds(transform.TransformPoint(offset), Vector3.zero); } }
		public bool OverlapPoint(Vector2 point)
		{
			Bounds b = bounds;
			return point.x >= b.min.x && point.x <= b.max.x && point.y >= b.min.y && point.y <= b.max.y;
		}
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = Vector2.one;
		public override Bounds bounds { get { var s = transform.lossyScale; return new Bounds(transform.TransformPoint(offset), new Vector3(size.x * s.x, size.y * s.y, 0)); } }
	}
}

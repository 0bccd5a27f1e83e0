// Stand-in for UnityEngine physics components: colliders give their bounds from the transform
// and answer point tests; a rigidbody keeps the velocity its forces give. No simulation.
namespace UnityEngine
{
	public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public float mass = 1;
		public void AddForce(Vector3 force, ForceMode mode)
		{
			float k = mode == ForceMode.Impulse ? 1 / mass : mode == ForceMode.VelocityChange ? 1 : mode == ForceMode.Acceleration ? Time.fixedDeltaTime : Time.fixedDeltaTime / mass;
			velocity = velocity + force * k;
		}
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

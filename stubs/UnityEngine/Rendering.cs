// Stand-in for UnityEngine rendering types (renderers, sprites, textures, materials, meshes,
// cameras, particles, text mesh): they keep what the code sets and reads back; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum FilterMode { Point, Bilinear, Trilinear }
	public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

	public class Texture : Object
	{
		public int width, height;
		public FilterMode filterMode = FilterMode.Bilinear;
	}

	public class Texture2D : Texture
	{
		Color[] pixels;
		public TextureFormat format;
		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, false) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) { this.width = width; this.height = height; this.format = format; pixels = new Color[width * height]; }
		/// <summary>
		/// Out-of-range coordinates always clamp to the edge here, while Unity clamps or repeats
		/// them according to the texture's wrap mode.
		/// </summary>
		public Color GetPixel(int x, int y) { return pixels[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)]; }
		public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < width && y < height) pixels[y * width + x] = c; }
		public Color[] GetPixels() { return (Color[])pixels.Clone(); }
		public void SetPixels(Color[] c) { pixels = (Color[])c.Clone(); }
		public void Apply(bool updateMipmaps = true) { }
	}

	public class Material : Object
	{
		public Color color = Color.white;
		public Texture mainTexture;
		public Vector2 mainTextureOffset;
		/// <summary>
		/// Only _MainTex is kept, as mainTexture, and any other name is dropped; Unity stores every
		/// named texture property.
		/// </summary>
		public void SetTexture(string name, Texture t) { if (name == "_MainTex") mainTexture = t; }
		/// <summary>
		/// The value is dropped, whereas Unity stores it on the material.
		/// </summary>
		public void SetFloat(string name, float f) { }
	}

	public class Sprite : Object
	{
		public Texture2D texture;
		public Bounds bounds;
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material = new Material();
		public int sortingLayerID, sortingOrder;
		/// <summary>
		/// This is a point at the transform's position, so a MeshRenderer here has no size; Unity
		/// bounds it by its mesh.
		/// </summary>
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
		public override Bounds bounds
		{
			get
			{
				if (sprite == null) return base.bounds;
				Vector3 s = transform.lossyScale;
				return new Bounds(transform.TransformPoint(sprite.bounds.center), new Vector3(sprite.bounds.size.x * s.x, sprite.bounds.size.y * s.y, sprite.bounds.size.z * s.z));
			}
		}
	}

	public class MeshRenderer : Renderer { }

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public Vector2[] uv = new Vector2[0], uv2 = new Vector2[0];
		public int[] triangles = new int[0];
		public void Optimize() { }
	}

	public class MeshFilter : Component
	{
		public Mesh mesh, sharedMesh;
	}

	public class TextMesh : Component
	{
		public string text = "";
		public Color color = Color.white;
	}

	public class Camera : Behaviour
	{
		static readonly List<Camera> all = new List<Camera>();
		public static Camera main { get { foreach (var c in allCameras) if (c.tag == "MainCamera") return c; return null; } }
		public static Camera[] allCameras { get { all.RemoveAll(c => !c); return all.FindAll(c => c.isActiveAndEnabled).ToArray(); } }
		public float orthographicSize = 5;
		float _aspect;
		public float aspect { get { return _aspect > 0 ? _aspect : (float)Screen.width / Screen.height; } set { _aspect = value; } }
		public Camera() { all.Add(this); }

		/// <summary>Orthographic: the screen spans 2 * orthographicSize world units high around the camera.</summary>
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			// This ignores the camera's rotation and treats every camera as orthographic, unlike
			// Unity.
			float h = orthographicSize, w = h * aspect;
			Vector3 c = transform.position;
			return new Vector3(c.x + (p.x / Screen.width * 2 - 1) * w, c.y + (p.y / Screen.height * 2 - 1) * h, c.z + p.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			float h = orthographicSize, w = h * aspect;
			Vector3 c = transform.position;
			return new Vector3(((p.x - c.x) / w + 1) / 2 * Screen.width, ((p.y - c.y) / h + 1) / 2 * Screen.height, p.z - c.z);
		}
	}

	public class ParticleSystem : Component
	{
		public float emissionRate = 10, duration = 5;
		public void Play() { }
		public void Stop() { }
	}
}

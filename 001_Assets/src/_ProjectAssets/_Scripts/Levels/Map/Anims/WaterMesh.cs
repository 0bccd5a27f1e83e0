/*
 * Builds a flat quad of width × height centred on the object's origin, with UVs spanning 0–1.
 * Start caches the MeshFilter along with the inspector size. ExecuteInEditMode makes Start run in
 * the editor as well.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(MeshFilter))]
public class WaterMesh : MonoBehaviour
{
	float _width;
	float _height;
	MeshFilter mf;

	public float width = 10f;
	public float height = 10f;

	void Start()
	{
		mf = GetComponent<MeshFilter>();
		_width = width;
		_height = height;
	}

	void Update()
	{
	}

	void SetMesh()
	{
		// Reading MeshFilter.mesh gives this object its own mesh instance, so the edits here leave
		// the shared asset untouched.
		Mesh mesh = mf.mesh;

		// With width 10 and height 4, the corners run from (-5,-2) to (5,2), in order bottom-left,
		// bottom-right, top-left, top-right.
		mesh.vertices = new Vector3[]
		{
			new Vector3(-0.5f * width, -0.5f * height, 0f),
			new Vector3(0.5f * width, -0.5f * height, 0f),
			new Vector3(-0.5f * width, 0.5f * height, 0f),
			new Vector3(0.5f * width, 0.5f * height, 0f)
		};
		mesh.uv = new Vector2[]
		{
			new Vector2(0f, 0f),
			new Vector2(1f, 0f),
			new Vector2(0f, 1f),
			new Vector2(1f, 1f)
		};
		// Makes two triangles: (0,1,2) for the lower-left half and (1,2,3) for the upper-right
		// half.
		mesh.triangles = new int[] { 0, 1, 2, 1, 2, 3 };
		mesh.Optimize();
	}
}

/*
 * Writes a second UV set onto the object's shared mesh and keeps both materials. A toggle then
 * swaps the renderer between the original material and newMat, which borrows the original's main
 * texture.
 */
using UnityEngine;
using ALTEVEL;

public class TestColorDodge : MonoBehaviour 
{

	public Material newMat;

	public bool ColorDodge;
	private bool colorDodge;

	private Material oldMat;

	void Start()
	{
		Mesh mesh = GetComponent<MeshFilter>().sharedMesh;
		// A uv2 array must match the vertex count, so this expects a four-vertex quad; the shared
		// mesh changes for every user.
		mesh.uv2 = new Vector2[] 
		{
			new Vector2(0,0),
			new Vector2(1,0),
			new Vector2(0,1),
			new Vector2(1,1)
		};
		mesh.Optimize();

		oldMat = GetComponent<Renderer>().material;
		newMat.mainTexture = oldMat.mainTexture;

		Utils.print("normals : "+GetComponent<tk2dBaseSprite>().GetCurrentSpriteDef().normals.Length);

	}

	void Update()
	{
		if(colorDodge != ColorDodge)
		{
			colorDodge = ColorDodge;
			// colorDodge starts false, so nothing changes until the toggle is first ticked.
			GetComponent<Renderer>().material = ColorDodge ? newMat : oldMat;
		}
	}
}

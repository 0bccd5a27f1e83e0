/*
 * Builds a grid of tk2d sprites, one per pixel of the first texture in texMaps, centred on this
 * object and sized to fill rect. It then shades each cell from the red channel of the current
 * texture. Releasing the left mouse button steps to the next texture and reshades the same grid,
 * which keeps the size set at Start. ank also turns one degree about z every frame.
 */
using UnityEngine;

using ALTEVEL;

public class MatrixSkyTest : MonoBehaviour {

	public Texture2D[] texMaps;
	int index = 0;

    tk2dSprite[,] sprites;
    public tk2dSprite sample;

    public Rect rect = new Rect(0, 0, 1, 1);

    public float gizmoDepth;
    public Color gizmoColor = Color.red;

    public Transform ank;

    void Start()
    {
        instantiateSamples();

        applyClouds();
    }

	// Update is called once per frame
	void Update () {

	    if (Input.GetMouseButtonUp(0))
	    {
            index = (index + 1) % texMaps.Length;
            applyClouds();
        }

        ank.Rotate(0, 0, 1);
	}

    /// <summary>
    /// Outlines rect at gizmoDepth, from its x,y corner downward by its height, while the object is
    /// selected. Grid placement ignores rect's x and y.
    /// </summary>
    void OnDrawGizmosSelected()
    {

        // horz upper
        Debug.DrawLine(new Vector3(rect.x, rect.y, gizmoDepth), new Vector3(rect.x + rect.width, rect.y, gizmoDepth), gizmoColor);

        // vert left
        Debug.DrawLine(new Vector3(rect.x, rect.y, gizmoDepth), new Vector3(rect.x, rect.y - rect.height, gizmoDepth), gizmoColor);

        // vert right
        Debug.DrawLine(new Vector3(rect.x + rect.width, rect.y, gizmoDepth), new Vector3(rect.x + rect.width, rect.y - rect.height, gizmoDepth), gizmoColor);

        // horz bottom
        Debug.DrawLine(new Vector3(rect.x, rect.y - rect.height, gizmoDepth), new Vector3(rect.x + rect.width, rect.y - rect.height, gizmoDepth), gizmoColor);


    }

    void instantiateSamples()
    {
        Texture2D tex = texMaps[index];

        // Cell size in local units: a rect 1 wide over a 4-pixel texture gives 0.25 per cell, with
        // cells centred at x = -0.375, -0.125, 0.125 and 0.375.
        float singleWidth = rect.width / tex.width;
        float singleHeight = rect.height / tex.height;

        Vector2 scale = Vector2.Scale(sample.GetComponent<Renderer>().bounds.extents, new Vector2(singleWidth, singleHeight));

        sample.scale = scale;

        sprites = new tk2dSprite[tex.width, tex.height];

        for (int r = 0; r < texMaps[index].width; r++)
        {
            for (int c = 0; c < texMaps[index].height; c++)
            {
                if (r == 0 && c == 0)
                {
                    // The sample itself fills the first cell, and every other cell is a clone of
                    // it.
                    sprites[r, c] = sample;
                }
                else
                {
                    sprites[r, c] = Instantiate(sample) as tk2dSprite;
                }

                sprites[r, c].transform.parent = transform;
                sprites[r, c].transform.localPosition = new Vector2(-rect.width*.5f + singleWidth*.5f + r*singleWidth, -rect.height*.5f + singleHeight*.5f + c * singleHeight);
            }
        }
    }

    void applyClouds()
    {
        Texture2D tex = texMaps[index];

        for (int r = 0; r < sprites.GetLength(0); r++)
        {
            for (int c = 0; c < sprites.GetLength(1); c++)
            {
                float value = tex.GetPixel(r, c).r;

                tk2dSprite sprite = sprites[r, c];

                // A red value of 1 hides the cell. Otherwise all four color channels become 1
                // minus red, so red 0.25 gives (0.75, 0.75, 0.75, 0.75).
                if (value != 1)
                {
                    sprite.gameObject.SetActive(true);
                    sprite.color = (1 - value)*Color.white;
                }
                else
                {
                    sprite.gameObject.SetActive(false);
                }
            }
        }
    }
}

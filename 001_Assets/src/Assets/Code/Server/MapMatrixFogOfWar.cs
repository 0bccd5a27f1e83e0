/*
 * Covers a scrolling map with a grid of drifting cloud sprites and fades them in or out per cell
 * from region mask textures. Awake spreads the grid evenly over the camera scroll rect and starts
 * a slow position tween on each sprite. Update runs only after the camera moves, and keeps tweens
 * and renderers on just for cells near the view. SetRegion reads the red channel of the chosen
 * texture, one pixel per cell, and fades that cell's alpha. Fading out deactivates a cell's
 * GameObject, and Update then stops its tween.
 */
using UnityEngine;
using Saga.Common;

public class MapMatrixFogOfWar : MonoBehaviour {

	public int selectedRegion = 0;

    static readonly float changeTime = 1f;
	public int width;
	public int height;
    static float maxAlpha = 1;
	public AECameraScroll camScroll;
	public Camera cam;
	public tk2dSprite cloudSample;
    static readonly string[] clouds = { "cloud_1", "cloud_2", "cloud_3" };
    public Texture2D[] regions;
    Renderer[,] matrix;
    Rect rect;
    float stepX;
    float stepY;

    bool changing = false;
    ALTEVEL.Tween[,] tweens;
    int regionIndex;

    int lastRegion = -1;
    ALTEVEL.voidEmpty onFinish;

    Vector3 margin = new Vector3(9, 4, 0);
    Vector3 camLastPos = Vector3.one;

    /// <summary>
    /// Needs width, height, camScroll and cloudSample set before it runs, because the arrays and
    /// step sizes come from them.
    /// </summary>
    void Awake() {
		matrix = new Renderer[width,height];
        tweens = new ALTEVEL.Tween[width, height];

        rect = camScroll.rect;

        stepX = rect.width / width;
        stepY = rect.height / height;

		for (int i=0; i<width; i++) {	
			for (int j=0; j<height; j++) {
				// The sample sprite fills cell (0,0) itself, so the grid adds width*height-1
				// clones rather than leaving an unused template.
				tk2dSprite s = ( i==0 && j==0 ) ? cloudSample : Instantiate<tk2dSprite>(cloudSample);
                s.SetSprite(clouds[Random.Range(0, clouds.Length)]);
                s.FlipX = Random.value < 0.5f;
                s.FlipY = Random.value < 0.5f;
                s.transform.parent = transform;
				// Each sprite sits at its cell centre, with rows going downward from rect.y, and z
				// falls by 0.05 per step of i+j so that later cells draw in front.
				s.transform.position = new Vector3(rect.x + (i + 0.5f) * stepX, rect.y - (j + 0.5f) * stepY, -(i + j) * 0.05f );
                s.color = new Color(0.9f, 0.9f, 0.9f, maxAlpha);

				matrix[i,j] = s.GetComponent<Renderer>();

                Vector3 p = s.transform.position;
                Vector2 range = Random.onUnitSphere;
                // The drift runs along a random direction by ±0.35, ping-ponging over 10 to 15
                // whole units of tween time, since the integer Random.Range leaves out its upper
                // bound.
                tweens[i,j] = ALTEVEL.Tween.Create(s.transform, ALTEVEL.TweenParam.Position, Random.Range(10, 16)).Range(p - (Vector3)range * 0.35f,
                    p + (Vector3)range * 0.35f)
                    .WrapMode(ALTEVEL.TweenWrapMode.PingPong).LerpMode(ALTEVEL.TweenMode.Smooth);
                tweens[i, j].Start();
			}
		}
	}

    void OnEnable() {
        // The offset makes the next Update see a camera move, so visibility is recomputed right
        // after re-enabling.
        camLastPos = cam.transform.position + Vector3.one;
        for (int i = 0; i < width; i++) {
            for (int j = 0; j < height; j++) {
                if (tweens[i, j] != null) tweens[i, j].TimeScale = 1;
            }
        }
    }
    void OnDisable() {
        for (int i = 0; i < width; i++) {
            for (int j = 0; j < height; j++) {
                if (tweens[i, j] != null) tweens[i, j].TimeScale = 0;
            }
        }
    }

    void Update() {
        Vector3 diff = cam.transform.position - camLastPos;
        if ( diff == Vector3.zero ) return;
        camLastPos = cam.transform.position;

        // The visible world rectangle comes from the screen corners, widened by 9 on x and 4 on y
        // so cells just off screen keep drifting.
        Vector2 min = cam.ScreenToWorldPoint(Vector3.zero) - margin;
        Vector2 max = cam.ScreenToWorldPoint(new Vector2(Screen.width, Screen.height)) + margin;

        for ( int i = 0; i < width; i++ ) {
            for ( int j = 0; j < height; j++ ) {
                Renderer r = matrix[i,j];
                Vector2 pos = r.transform.position;

                if ( pos.x > min.x && pos.y > min.y && pos.x < max.x && pos.y < max.y ) {
                    if ( tweens[i,j] == null && r.gameObject.activeSelf ) {
                        // The tween is rebuilt around the grid centre, not the current drifted
                        // position, so the cloud never creeps away from its cell.
                        Vector3 p = new Vector3(rect.x + (i + 0.5f) * stepX, rect.y - (j + 0.5f) * stepY, -(i + j) * 0.05f );
                        Vector2 range = Random.onUnitSphere;
                        tweens[i,j] = ALTEVEL.Tween.Create(r.transform, ALTEVEL.TweenParam.Position, Random.Range(10, 16)).Range(p - ( Vector3)range * 0.35f,
                            p + (Vector3)range * 0.35f)
                            .WrapMode(ALTEVEL.TweenWrapMode.PingPong).LerpMode(ALTEVEL.TweenMode.Smooth);
                        tweens[i, j].Start();

                        r.enabled = true;
                    }
                    else if (tweens[i, j] != null && !r.gameObject.activeSelf) {
                        tweens[i, j].Stop();
                        tweens[i, j] = null;
                        r.GetComponent<Renderer>().enabled = false;
                    }
                }
                else {
                    if (tweens[i, j] != null) {
                        tweens[i, j].Stop();
                        tweens[i, j] = null;
                        r.enabled = false;
                    }
                }
            }
        }

    }

    /// <summary>
    /// Orders regions by where their skin texture sits in the regions array, and a skin with no
    /// matching texture sorts first as -1.
    /// </summary>
    public void SortRegionsBySkin(RegionInfoList rlist) {
        rlist.Sort(delegate(RegionInfo x, RegionInfo y) {
            int xx = IndexOfRegionByName(x.skin), yy = IndexOfRegionByName(y.skin);
            if (xx > yy) return 1;
            else if (xx < yy) return -1;
            return 0;
        });
    }

    public void SetRegion(string regionSkin, ALTEVEL.voidEmpty onFinish = null)
    {
        this.onFinish = onFinish;
        // While this object is inactive, no fade can run, so the callback fires at once.
        if (gameObject.activeSelf) {
            for (int i = 0; i < regions.Length; i++) {
                if (regions[i].name.Equals(regionSkin)) {
                    regionIndex = i;
                    SetRegion(i);
                    return;
                }
            }
        } else if (onFinish != null) {
            onFinish();
        }
    }

    void SetRegion(int index) {
		if (!changing ) {

            if (lastRegion < 0) {
                for (int i = 0; i < width; i++) {
                    for (int j = 0; j < height; j++) {
                        Renderer rend = matrix[i, j];
                        // Texture rows count upward while grid rows run downward, so row j reads
                        // pixel row height-j-1.
                        Color c = regions[index].GetPixel(i, height - j - 1);
                        if (c.r != 0) {
                            // Red 0.1 gives v=0.9, which fades the cell to opaque, and red 1 gives
                            // v=0, which fades it out and deactivates it. Red 0 is skipped,
                            // keeping the colour set in Awake.
                            float v = maxAlpha * (1 - c.r);
                            if (!rend.gameObject.activeSelf) rend.gameObject.SetActive(true);

                            ALTEVEL.Tween t = ALTEVEL.Tween.Create(matrix[i, j].transform, ALTEVEL.TweenParam.tk2dSpriteColor, changeTime).RangeEnd(new Color(0.9f, 0.9f, 0.9f,
                                            v > 0.8f ? 1 : 0)).LerpMode(ALTEVEL.TweenMode.Smooth);
                            if (v < 0.8f) {
                                t.SetOnFinish((ALTEVEL.Tween anim) => { rend.gameObject.SetActive(false); });
                            }
                            t.Start();
                        }
                    }
                }
            } else {
                // Only cells whose red value differs from the previous region are tweened.
                for (int i = 0; i < width; i++) {
				    for (int j=0; j<height; j++) {
					    Renderer rend = matrix[i,j];
					    Color c2 = regions[lastRegion].GetPixel(i, height - j - 1);
					    Color c1 = regions[index].GetPixel(i, height - j - 1);
					    if (c2.r != c1.r) {
						    // Reactivating first lets the fade-in show and lets Update restore the
						    // drift tween.
						    if (!rend.gameObject.activeSelf) rend.gameObject.SetActive(true);
						    float v = maxAlpha * (1 - c1.r);

                            ALTEVEL.Tween t = ALTEVEL.Tween.Create(rend.transform, ALTEVEL.TweenParam.tk2dSpriteColor, changeTime).RangeEnd(new Color(0.9f, 0.9f, 0.9f, 
                                            v > 0.8f ? 1 : 0)).LerpMode(ALTEVEL.TweenMode.Smooth);
                            if (v < 0.8f) {
                                t.SetOnFinish((ALTEVEL.Tween anim) => { rend.gameObject.SetActive(false); });
					        }
                            t.Start();
					    }
				    }
			    }
            }

			lastRegion = index;

			// After changeTime, the stored callback runs once and is cleared.
			ALTEVEL.TweenEngine.Instance.InvokeDelayed ((ALTEVEL.boolDel)delegate(){
				changing = false;
                if ( onFinish != null ) {
                    onFinish();
                    onFinish = null;
                }
				return false;
			}, changeTime, 1f);
		}
	}

    int IndexOfRegionByName(string rname) {
        for (int i = 0; i < regions.Length; i++) {
            if (regions[i].name.Equals(rname)) return i;
        }
        // Returns -1 when no texture has that name.
        return -1;
    }

    public bool refresh;
}

/*
 * Animates the map's cloud mask between per-region textures. Awake copies the current region's
 * pixels into a point-filtered working texture and binds it to workingMat as "_MaskTex". AnimateTo
 * records only the pixels that differ between the current and target regions, then a coroutine
 * blends those pixels over about one second and updates currentIndex at the end. Calls made during
 * an animation, or with the current target, are ignored.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MapCloudsControl : MonoBehaviour
{
    public int currentIndex = 0;
    public int targetIndex = 0;
    public Material workingMat;
    public      Texture2D[] regions2D;
    private Texture2D trans2D;
    List<PixA> transPixels = new List<PixA>();

    void Awake()
    {
        Texture2D curTex = regions2D[currentIndex];
        // Same size and format as the source, with no mipmaps; reading its pixels requires the
        // region texture to be readable.
        trans2D = new Texture2D(curTex.width, curTex.height, curTex.format, false);
        trans2D.filterMode = FilterMode.Point;
        trans2D.SetPixels(curTex.GetPixels());
        trans2D.Apply(false);
        workingMat.SetTexture("_MaskTex", trans2D);
    }

    struct PixA
    {
        public int pixX;
        public int pixY;
        public Color c_start;
        public Color c_end;
        public PixA(int pixX, int pixY, Color c_start, Color c_end)
        {
            this.pixX = pixX;
            this.pixY = pixY;
            this.c_start = c_start;
            this.c_end = c_end;
        }

        public Color GetLerpColor(float t) { return Color.Lerp(c_start, c_end, t); }
    }

    public void AnimateTo(int targetIndex)
    {
        // Returns early while a blend is running or when the index is already the target, so a new
        // target cannot interrupt an animation.
        if (animating || this.targetIndex == targetIndex) return;

        this.targetIndex = targetIndex;
        animating = true;
        prepare_anim();
        StartCoroutine(animate());
    }

    void prepare_anim()
    {
        Texture2D curTex = regions2D[currentIndex];
        Texture2D targetTex = regions2D[targetIndex];
        transPixels.Clear();

        // With mismatched sizes the list stays empty, so the animation changes no pixels but still
        // sets currentIndex to the target at the end.
        if (curTex.width != targetTex.width || curTex.height != targetTex.height) return;

        int map_width = curTex.width;
        int map_height = curTex.height;

        for (int y = 0; y < map_height; y++) 
            for (int x = 0; x < map_width; x++)
            {
                Color cc = curTex.GetPixel(x, y);
                Color ct = targetTex.GetPixel(x, y);
                if(cc!=ct) transPixels.Add(new PixA(x, y, cc, ct));
            }
    }

    bool animating;
    IEnumerator animate()
    {
        float step = 0.0f;
        while (step != 1f)
        {
            // Step grows by frame time and Clamp01 makes it exactly 1 on the last pass, which ends
            // the loop after roughly one second.
            step = Mathf.Clamp01(step + Time.deltaTime);

            for (int i = 0; i < transPixels.Count; i++)
            {
                PixA p = transPixels[i];
                trans2D.SetPixel(p.pixX, p.pixY, p.GetLerpColor(step));
            }
            // Uploads all changed pixels once per frame instead of once per pixel.
            trans2D.Apply(false);
            yield return new WaitForEndOfFrame();
        }
        animating = false;
        currentIndex = targetIndex;
    }
}

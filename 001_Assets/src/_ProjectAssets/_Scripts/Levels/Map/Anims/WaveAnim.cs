/*
 * Animates the water by swapping the material's _NormalTex0 and _NormalTex1 from the tex array at
 * FPS frames per second. The two textures are read at separate offsets. Across a window of lerpDif
 * frames near the end of each cycle, _LerpVal fades between 0 and 1. When a window ends, the
 * offset of one texture moves ahead and the fade direction flips.
 */
using UnityEngine;

public class WaveAnim : MonoBehaviour
{
	public Material waterMaterial;
	public Texture2D[] tex;

	float indexf;
	int index;
	int lvl;
	float lerpFrom;
	int texOffset0;
	int texOffset1;

	[Range(5, 50)]
	public int FPS = 30;

	int lerpDif = 36;
	float lerpLast = -1f;
	float lerpTo = 1f;

	void Start()
	{
		waterMaterial.SetFloat("_LerpVal", 0f);
		// Starts the second texture lerpDif frames behind the end of the array. With 100 textures
		// it starts at offset 64.
		texOffset1 = tex.Length - lerpDif;
	}

	void Update()
	{
		int texCount = tex.Length;
		indexf += Time.deltaTime * FPS;

		// The window covers frames (lvl+1)·(texCount−lerpDif) through that value plus lerpDif−1.
		// With 100 textures, lvl 0 gives frames 64–99 and lvl 1 gives 128–163.
		float lerpStart = texCount - lerpDif + lvl * (texCount - lerpDif);
		float lerpEnd = lerpStart + lerpDif - 1f;
		float t = Mathf.InverseLerp(lerpStart, lerpEnd, Mathf.Clamp(indexf, lerpStart, lerpEnd));
		float lerpValue = Mathf.Lerp(lerpFrom, lerpTo, t);

		if (t == 1f)
		{
			lvl++;

			// If the fade that just ended ran from 0 to 1, texOffset0 moves ahead by
			// 2·(texCount−lerpDif). If it ran from 1 to 0, texOffset1 moves ahead by the same
			// amount. With 100 textures the step is 128.
			if (lerpFrom == 0f)
				texOffset0 += 2 * (texCount - lerpDif);
			if (lerpTo == 0f)
				texOffset1 += 2 * (texCount - lerpDif);

			float swap = lerpFrom;
			lerpFrom = lerpTo;
			lerpTo = swap;
		}

		// lerpLast starts at −1, so the first frame always pushes a value. After that, the
		// material is written only when the value changes.
		if (lerpLast != lerpValue)
		{
			lerpLast = lerpValue;
			waterMaterial.SetFloat("_LerpVal", lerpValue);
		}

		int frame = Mathf.FloorToInt(indexf);
		if (frame != index)
		{
			index = frame;
			waterMaterial.SetTexture("_NormalTex0", tex[(texOffset0 + index) % texCount]);
			waterMaterial.SetTexture("_NormalTex1", tex[(texOffset1 + index) % texCount]);
		}
	}
}

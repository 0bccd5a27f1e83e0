using UnityEngine;

/// <summary>A battle's art pack: one of its variants is shown, and its music plays through BackgroundMusic.</summary>
public class UIPack : MonoBehaviour
{
	public GameObject[] variants = new GameObject[0];
	public AudioClip music;

	public void Randomize()
	{
		int pick = variants.Length > 0 ? Random.Range(0, variants.Length) : -1;
		for (int i = 0; i < variants.Length; i++)
			if (variants[i] != null) variants[i].SetActive(i == pick);
	}

	public void playMusic()
	{
		if (music != null) BackgroundMusic.Play(-2, music);
	}

	public void stopMusic()
	{
		BackgroundMusic.Play(-1);
	}
}

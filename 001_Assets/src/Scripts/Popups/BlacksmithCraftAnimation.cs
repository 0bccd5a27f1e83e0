/*
 * Lazily created singleton holding a Spine animation. The first Instance access loads
 * blacksmith_craft_anim, parents it under the camera manager's overAll at local zero and leaves it
 * inactive. Destroy removes it, so the next access loads it again.
 */
using UnityEngine;

public class BlacksmithCraftAnimation : MonoBehaviour {
	public SkeletonAnimation spine_anim;

	static BlacksmithCraftAnimation instance;
	public static BlacksmithCraftAnimation Instance
	{
		get
		{
			if (instance == null)
			{
				instance = (Instantiate(UnityEngine.Resources.Load("blacksmith_craft_anim")) as GameObject).GetComponent<BlacksmithCraftAnimation>();
				instance.transform.parent = CameraManager.self.overAll.transform;
				instance.transform.localPosition = Vector3.zero;
				instance.gameObject.SetActive(false);
			}
			return instance;
		}
	}

	public static void Destroy()
	{
		if (instance != null)
		{
			GameObject.Destroy(instance.gameObject);
			instance = null;
		}
	}

	
}

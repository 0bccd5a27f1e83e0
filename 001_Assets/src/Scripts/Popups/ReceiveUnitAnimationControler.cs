/*
 * Shows a unit's name on a scroll that unrolls with a Spine animation, as a single instance
 * created on first use. Show sets the label and plays open once. A tap hides the object and then
 * calls delOnHide. Destroy removes the instance.
 */
using UnityEngine;
using TMPro;

// The scroll that unrolls with a received unit's name; a tap rolls it up and calls delOnHide.
public class ReceiveUnitAnimationControler : ALTEVEL.Button {
	public SkeletonAnimation spine_anim;
	public TextMeshPro lb_name;

	public ALTEVEL.voidEmpty delOnHide;

	static ReceiveUnitAnimationControler instance;
	public static ReceiveUnitAnimationControler Instance
	{
		get
		{
			if (instance == null)
			{
				// Loaded from Resources on first access, placed at the origin of the camera's
				// overAll layer, and left hidden until Show.
				instance = (Instantiate(UnityEngine.Resources.Load("receive_unit_anim")) as GameObject).GetComponent<ReceiveUnitAnimationControler>();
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
			// Cleared so the next Instance access loads a fresh copy.
			instance = null;
		}
	}

	public void Show(string unitName)
	{
		lb_name.text = unitName;
		gameObject.SetActive(true);
		spine_anim.loop = false;
		spine_anim.AnimationName = "open";
	}

	protected override void OnClick()
	{
		base.OnClick();
		gameObject.SetActive(false);
		if (delOnHide != null) delOnHide();
	}
}

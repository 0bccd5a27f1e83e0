/*
 * Swaps the contents of two slots by mouse. The press records the slot under the cursor as source,
 * and the release records the slot under it as target. When they differ and both exist,
 * OnSwitchSlots runs. By default that callback swaps the sprites on each slot's first child.
 * Gizmos outline every slot's hit box in the editor.
 */
using UnityEngine;
using ALTEVEL;

[RequireComponent(typeof(Camera))]
public class UnitSlotsSwaper : MonoBehaviour 
{

	public delegate void del_SwitchSlots(Transform source, Transform target);


	public Transform[] slots;
	public Vector2 slotSize;

	public Color gizmoColor = Color.green;

	/// <summary>
	/// Public, so other code can replace the default swap set in Awake.
	/// </summary>
	public del_SwitchSlots OnSwitchSlots;

	private Camera cam;

	private Transform source, target;

	void Awake()
	{
		cam = GetComponent<Camera>();

		OnSwitchSlots = delegate(Transform source, Transform target) 
		{
			Sprite s = source.GetChild(0).GetComponent<SpriteRenderer>().sprite;
			source.GetChild(0).GetComponent<SpriteRenderer>().sprite = target.GetChild(0).GetComponent<SpriteRenderer>().sprite;
			target.GetChild(0).GetComponent<SpriteRenderer>().sprite = s;
		};
	}

	void Update()
	{
		if(Input.GetMouseButtonDown(0))
		{
			source = CheckForHit();
		}
		if(Input.GetMouseButtonUp(0))
		{
			target = CheckForHit();

			// Releasing outside every slot, or on the same slot, swaps nothing.
			if(source != target && source != null && target != null && OnSwitchSlots != null) OnSwitchSlots(source, target);
		}

	}

	void OnDrawGizmos()
	{
		Gizmos.color = gizmoColor;

		if(slots != null && slots.Length > 0)
		{
			foreach(Transform trans in slots)
			{
				// slotSize has no z, so the cube is flat.
				if(trans != null) Gizmos.DrawWireCube(trans.position, (Vector3)slotSize);
			}
		}
	}

	/// <summary>
	/// Returns the first slot, in array order, whose rectangle of slotSize centred on its position
	/// holds the cursor, edges included. For example, a slot at (2,0) with size (1,1) accepts x
	/// from 1.5 to 2.5 and y from -0.5 to 0.5.
	/// </summary>
	Transform CheckForHit()
	{
		// The world z is dropped; the test is 2D only.
		Vector2 mouse = (Vector2)cam.ScreenToWorldPoint(Input.mousePosition);
		foreach(Transform trans in slots)
		{
			if(trans != null)
			{
				if(mouse.x >= trans.position.x - slotSize.x * 0.5f)
				{
					if(mouse.x <= trans.position.x + slotSize.x * 0.5f)
					{
						if(mouse.y >= trans.position.y - slotSize.y * 0.5f)
						{
							if(mouse.y <= trans.position.y + slotSize.y * 0.5f)
							{
								return trans;
							}
						}
					}
				}
			}
		}
		return null;
	}

}

/*
 * Keeps one sprite per slot and lets it be dragged between slots. While a drag runs, the slot's
 * glow is on, its own icon is blank and the dragged visual shows the sprite. On a drop onto
 * another slot, the source side swaps the two sprites and redraws both slots. A cancel puts the
 * icon back.
 */
using UnityEngine;
using ALTEVEL;

public class AnDragnDropItem : AEDragnDropItem {

	public Sprite item;

	public GameObject glow;

	public SpriteRenderer icon;

	#region Callback

	protected override void Awake()
	{
		base.Awake();

		ApplyItem();
	}

	protected override void DragStart()
	{
		base.DragStart();

		// A slot with no sprite has nothing to carry, so the drag is stopped at once.
		if(item == null)
		{
			CancelDrag();
		}
		else
		{
			glow.SetActive(true);
			icon.sprite = null;

			(dragItem.GetComponent<Renderer>() as SpriteRenderer).sprite = item;
		}
	}

	protected override void DragEnd(bool isSource)
	{
		base.DragEnd (isSource);

		glow.SetActive(false);

		// Only the source runs the swap, so a drop swaps the pair once.
		if(isSource)
		{
			if(TargetItem != null)
			{
				// The target must also be an AnDragnDropItem, or this cast throws; dropping onto
				// an empty slot leaves the source empty.
				AnDragnDropItem target = (AnDragnDropItem)TargetItem;

				Sprite s = item;
				item = target.item;
				ApplyItem();

				target.item = s;
				target.ApplyItem();
			}
		}

		
	}

	protected override void DragCancel()
	{
		base.DragCancel();

		ApplyItem();
		glow.SetActive(false);

	}

	protected override void DragRange(bool inOrOut)
	{
		base.DragRange(inOrOut);
		glow.SetActive(inOrOut);
	}

	#endregion

	void ApplyItem()
	{
		icon.sprite = item;
	}
	
}

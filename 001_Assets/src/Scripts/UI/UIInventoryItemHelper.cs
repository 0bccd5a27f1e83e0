/*
 * Shows an inventory item icon with an optional mask, a count label and a rarity tint. The two
 * init overloads differ only in whether a mask sprite is passed.
 */
using UnityEngine;
using UnityEngine.UI;
using Saga.Common;

public class UIInventoryItemHelper : MonoBehaviour
{
	public SpriteWithMask imageWithMask;
	public Image imageRarity;
	public Text textCount;

	public Color[] rarityColors;

	public void init(Sprite icon, int count, Rarity rarity)
	{
		imageWithMask.setSprites(icon, null);
		// Counts of 0 or below leave the label blank, while a count of 3 shows 3.
		textCount.text = (count > 0) ? count.ToString() : string.Empty;
		// The rarity is clamped into the color table, so a value beyond the last color uses the
		// last color and a negative one uses the first.
		imageRarity.color = rarityColors[Mathf.Clamp((int)rarity, 0, rarityColors.Length - 1)];
	}

	public void init(Sprite icon, Sprite alpha, int count, Rarity rarity)
	{
		imageWithMask.setSprites(icon, alpha);
		textCount.text = (count > 0) ? count.ToString() : string.Empty;
		imageRarity.color = rarityColors[Mathf.Clamp((int)rarity, 0, rarityColors.Length - 1)];
	}

	/// <summary>
	/// Applies the same blank-for-zero rule as init when only the count changes.
	/// </summary>
	public void updateCount(int count)
	{
		textCount.text = (count > 0) ? count.ToString() : string.Empty;
	}
}

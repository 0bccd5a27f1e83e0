/*
 * Shows an equipment slot. The first init enables the icon, hands the icon and mask to the
 * SpriteWithMask on the icon image, and tints the rarity frame; the parameterless init hides both
 * images for an empty slot.
 */
using UnityEngine;
using UnityEngine.UI;
using Saga.Common;

public class UIEquippmentItemHelper : MonoBehaviour
{
	public Image imageIcon;
	public Image imageRarity;

	public Color[] rarityColors;

	// Use this for initialization
	void Start()
	{
	}

	// Update is called once per frame
	void Update()
	{

	}

	public void init(Sprite icon, Sprite mask, Rarity rarity)
	{
		imageIcon.enabled = true;
		var spriteWithMask = imageIcon.GetComponent<SpriteWithMask>();
		spriteWithMask.setSprites(icon, mask);
		imageRarity.enabled = true;
		// The rarity value is clamped into the color table, so with five colors a value of 7 uses
		// index 4 and a negative value uses index 0.
		imageRarity.color = rarityColors[Mathf.Clamp((int)rarity, 0, rarityColors.Length - 1)];
	}

	public void init()
	{
		imageIcon.enabled = false;
		imageRarity.enabled = false;
	}
}

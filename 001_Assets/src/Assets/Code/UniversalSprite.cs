using UnityEngine;

/// <summary>Shows either a tk2d sprite by name or a Unity sprite (whole or split rgb/alpha) on the same object.</summary>
public class UniversalSprite : MonoBehaviour
{
	public tk2dBaseSprite tk2dSprite;
	public SpriteRenderer spriteRenderer;

	void Awake()
	{
		if (tk2dSprite == null) tk2dSprite = GetComponent<tk2dBaseSprite>();
		if (spriteRenderer == null) spriteRenderer = GetComponent<SpriteRenderer>();
	}

	void Use(bool tk2d)
	{
		if (tk2dSprite == null || spriteRenderer == null) Awake();
		if (tk2dSprite != null) tk2dSprite.enabled = tk2d;
		if (spriteRenderer != null) spriteRenderer.enabled = !tk2d;
	}

	public void SetSprite(string name)
	{
		Use(true);
		tk2dSprite.SetSprite(name);
	}

	public void SetSprite(Sprite sprite)
	{
		Use(false);
		spriteRenderer.sprite = sprite;
	}

	public void SetSprite(SpriteSplit sprite)
	{
		Use(false);
		ALTEVEL.Utils.SetSplitSprite(spriteRenderer, sprite);
	}
}

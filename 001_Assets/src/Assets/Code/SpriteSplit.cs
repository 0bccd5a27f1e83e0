using UnityEngine;

/// <summary>A sprite split in two: the colour (rgb) and the alpha mask (a).</summary>
public class SpriteSplit
{
	public Sprite rgb, a;

	public SpriteSplit()
	{
	}

	public SpriteSplit(Sprite rgb, Sprite a)
	{
		this.rgb = rgb;
		this.a = a;
	}
}

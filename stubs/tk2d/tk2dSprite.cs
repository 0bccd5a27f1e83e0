// Stand-in for 2D Toolkit (tk2d) sprites, text and sprite animator: they keep the sprite name,
// colour, scale and text that the code sets; a clip plays for a second, through its frames' sprites. Nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine;

public class tk2dSpriteDefinition
{
	public string name;
	public Material material;
	public Vector3[] normals = new Vector3[0];
}

public class tk2dSpriteCollectionData : MonoBehaviour
{
	public tk2dSpriteDefinition[] spriteDefinitions = new tk2dSpriteDefinition[0];
	public int GetSpriteIdByName(string name)
	{
		for (int i = 0; i < spriteDefinitions.Length; i++) if (spriteDefinitions[i].name == name) return i;
		return -1;
	}
}

public class tk2dBaseSprite : MonoBehaviour
{
	public Action<tk2dBaseSprite> SpriteChanged;
	tk2dSpriteDefinition def = new tk2dSpriteDefinition { name = "" };
	public Color color = Color.white;
	public Vector3 scale = Vector3.one;
	public bool FlipX, FlipY;

	public tk2dSpriteDefinition GetCurrentSpriteDef() { return def; }
	public tk2dSpriteDefinition CurrentSprite { get { return def; } }

	public bool SetSprite(string name)
	{
		def = new tk2dSpriteDefinition { name = name, material = def.material, normals = def.normals };
		if (SpriteChanged != null) SpriteChanged(this);
		return true;
	}

	public void SetSprite(tk2dSpriteCollectionData collection, int spriteId)
	{
		if (spriteId >= 0 && spriteId < collection.spriteDefinitions.Length) def = collection.spriteDefinitions[spriteId];
		if (SpriteChanged != null) SpriteChanged(this);
	}
}

public class tk2dSprite : tk2dBaseSprite { }

public class tk2dSlicedSprite : tk2dBaseSprite
{
	public Vector2 dimensions = new Vector2(50, 50);
	public bool BorderOnly;
}

public class tk2dTextMesh : MonoBehaviour
{
	public string text = "";
	public Color color = Color.white;
}

public class tk2dSpriteAnimator : MonoBehaviour
{
	/// <summary>The sprite names of a clip's frames, shown in turn over its second (none given: the sprite stays).</summary>
	public Dictionary<string, string[]> ClipFrames = new Dictionary<string, string[]>();
	float left, length;
	string[] frames;
	public tk2dBaseSprite Sprite { get { return GetComponent<tk2dBaseSprite>(); } }
	public bool Playing { get { return left > 0; } }
	public void Play(string clip) { length = left = 1f; ClipFrames.TryGetValue(clip, out frames); ShowFrame(); }
	void Update() { if (left > 0) { left -= Time.deltaTime; ShowFrame(); } }
	void ShowFrame() { if (frames != null) Sprite.SetSprite(frames[Mathf.Clamp((int)((1 - left / length) * frames.Length), 0, frames.Length - 1)]); }
}

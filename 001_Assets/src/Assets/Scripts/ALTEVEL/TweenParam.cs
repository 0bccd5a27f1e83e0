/*
 * Names the transform part, or the renderer colour or scale, that a tween drives.
 */
namespace ALTEVEL
{
	public enum TweenParam { Position, Rotation, Scale, SpriteRendererColor, tk2dSpriteColor, tk2dSpriteScale, tk2dTextMeshColor, TextMeshColor, TextMeshProColor }
}

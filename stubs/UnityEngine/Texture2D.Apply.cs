// Stand-in for UnityEngine: Texture2D.Apply(updateMipmaps) as an extension (nothing is uploaded; nothing is drawn).
namespace UnityEngine
{
	public static class Texture2DApply
	{
		public static void Apply(this Texture2D texture, bool updateMipmaps) { texture.Apply(); }
	}
}

/*
 * Puts a sprite on the lazily cached Image. With an alpha sprite, each call instantiates a fresh
 * material copy holding both textures; otherwise the Image uses no custom material.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpriteWithMask : MonoBehaviour
{
    CanvasRenderer canvasRenderer;

    public Material material;

    Image image;

    public void setSprites(Sprite sprite, Sprite alpha)
    {
        if (image == null)
        {
            image = GetComponent<Image>();
        }

        image.sprite = sprite;

        if (alpha != null)
        {
            var mat = Instantiate(material);
            mat.SetTexture("_MainTex", sprite.texture);
            mat.SetTexture("_AlphaTex", alpha.texture);
            image.material = mat;
        }
        else
        {
            image.material = null;
        }
    }
}

/*
 * Whenever its rect resizes, sets uvRect to rect size over texture size times canvas scale, e.g.
 * 512 wide over 128 texels at scale 1 gives 4.
 */
using UnityEngine;
using UnityEngine.UI;

[AddComponentMenu("UI/TiledImage")]
public class TiledImage : RawImage
{
    protected override void OnRectTransformDimensionsChange()
    {
        base.OnRectTransformDimensionsChange();
        Vector2 size = base.rectTransform.sizeDelta;
        base.uvRect = new Rect(0, 0, size.x / base.texture.width * base.canvas.scaleFactor, size.y / base.texture.height * base.canvas.scaleFactor);
    }
}

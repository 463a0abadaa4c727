/*
 * Fits an image's sprite into a box: the image keeps the sprite's aspect ratio and is as large as
 * the box allows.
 */
using UnityEngine;
using UnityEngine.UI;

public static class ImageSizeFitter
{
	public static void Fit(Image iImage, float iWidth, float iHeight)
	{
		if (iImage == null || iImage.sprite == null) return;
		Rect tRect = iImage.sprite.rect;
		if (tRect.width <= 0 || tRect.height <= 0) return;
		float tScale = Mathf.Min(iWidth / tRect.width, iHeight / tRect.height);
		iImage.rectTransform.sizeDelta = new Vector2(tRect.width * tScale, tRect.height * tScale);
	}
}

/*
 * Each destination pixel centre is mapped back into the source grid and blended from its four
 * nearest source pixels; the pixels are read before Resize, then written back and uploaded. The
 * texture must be readable for GetPixels.
 */
using UnityEngine;

/// <summary>
/// Resizes a Texture2D in place with bilinear filtering.
/// </summary>
public static class TextureScale
{
	public static void Bilinear(Texture2D tex, int newWidth, int newHeight)
	{
		int width = tex.width;
		int height = tex.height;
		Color[] source = tex.GetPixels();
		Color[] result = new Color[newWidth * newHeight];

		for (int y = 0; y < newHeight; y++)
		{
			// Shrinking height 4 to 2: y = 0 maps to 0.5·2 − 0.5 = 0.5, so rows 0 and 1 blend
			// evenly; the clamp keeps edge pixels inside the source.
			float sy = Mathf.Clamp((y + 0.5f) * height / newHeight - 0.5f, 0, height - 1);
			int y0 = (int)sy;
			int y1 = Mathf.Min(y0 + 1, height - 1);
			float ty = sy - y0;
			for (int x = 0; x < newWidth; x++)
			{
				float sx = Mathf.Clamp((x + 0.5f) * width / newWidth - 0.5f, 0, width - 1);
				int x0 = (int)sx;
				int x1 = Mathf.Min(x0 + 1, width - 1);
				float tx = sx - x0;
				Color bottom = Color.Lerp(source[y0 * width + x0], source[y0 * width + x1], tx);
				Color top = Color.Lerp(source[y1 * width + x0], source[y1 * width + x1], tx);
				result[y * newWidth + x] = Color.Lerp(bottom, top, ty);
			}
		}

		// Resize leaves the pixel contents undefined, which is why the source pixels were copied
		// first.
		tex.Resize(newWidth, newHeight);
		tex.SetPixels(result);
		tex.Apply();
	}
}

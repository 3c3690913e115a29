// Stand-in for Unity's UI Image: shows a sprite; SetNativeSize sizes it to the sprite's pixels.
namespace UnityEngine.UI
{
	public class Image : MaskableGraphic
	{
		public Sprite sprite;

		public void SetNativeSize()
		{
			RectTransform rectTransform = transform as RectTransform;
			if (sprite != null && rectTransform != null)
			{
				rectTransform.sizeDelta = sprite.rect.size;
			}
		}
	}
}

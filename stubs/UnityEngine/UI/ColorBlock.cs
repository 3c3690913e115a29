// Stand-in for Unity's ColorBlock: the tints of a Selectable in its states; defaultColorBlock holds the inspector's defaults.
using System;

namespace UnityEngine.UI
{
	[Serializable]
	public struct ColorBlock
	{
		public Color normalColor;
		public Color highlightedColor;
		public Color disabledColor;

		public static ColorBlock defaultColorBlock
		{
			get
			{
				return new ColorBlock
				{
					normalColor = new Color(1f, 1f, 1f, 1f),
					highlightedColor = new Color(245f / 255f, 245f / 255f, 245f / 255f, 1f),
					disabledColor = new Color(200f / 255f, 200f / 255f, 200f / 255f, 128f / 255f)
				};
			}
		}
	}
}

// Stand-in for Unity's SpriteRenderer: holds the sprite and colour it would draw.
namespace UnityEngine
{
	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}
}

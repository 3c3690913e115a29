// Stand-in for Unity's RectTransform: a Transform with a UI rectangle (anchors, pivot, size).
namespace UnityEngine
{
	public class RectTransform : Transform
	{
		public enum Axis
		{
			Horizontal,
			Vertical
		}

		/// <summary>
		/// A plain field here that never moves the transform; in Unity, setting anchoredPosition
		/// changes localPosition.
		/// </summary>
		public Vector2 anchoredPosition;
		public Vector2 sizeDelta = new Vector2(100f, 100f);
		public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
		public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
		public Vector2 pivot = new Vector2(0.5f, 0.5f);

		protected RectTransform()
		{
		}

		Vector2 ParentSize()
		{
			RectTransform p = parent as RectTransform;
			return p == null ? Vector2.zero : p.rect.size;
		}

		public Rect rect
		{
			get
			{
				Vector2 ps = ParentSize();
				float w = ps.x * (anchorMax.x - anchorMin.x) + sizeDelta.x;
				float h = ps.y * (anchorMax.y - anchorMin.y) + sizeDelta.y;
				return new Rect(-pivot.x * w, -pivot.y * h, w, h);
			}
		}

		public void SetSizeWithCurrentAnchors(Axis axis, float size)
		{
			Vector2 ps = ParentSize();
			if (axis == Axis.Horizontal)
				sizeDelta = new Vector2(size - ps.x * (anchorMax.x - anchorMin.x), sizeDelta.y);
			else
				sizeDelta = new Vector2(sizeDelta.x, size - ps.y * (anchorMax.y - anchorMin.y));
		}
	}
}

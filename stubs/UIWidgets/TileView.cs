// Stand-in for UIWidgets' TileView: a list view laid out in a grid of blocks (rows, or columns when horizontal); ItemsPerBlock is how many tiles fit across one block.
using UnityEngine;

namespace UIWidgets
{
	public enum ListViewDirection
	{
		Horizontal,
		Vertical
	}

	public class TileView<TComponent, TItem> : ListViewCustom<TComponent, TItem> where TComponent : ListViewItem
	{
		public ListViewDirection Direction = ListViewDirection.Vertical;

		public virtual int ItemsPerBlock()
		{
			RectTransform view = (ScrollRect != null ? ScrollRect.transform : transform) as RectTransform;
			RectTransform tile = DefaultItem != null ? DefaultItem.transform as RectTransform : null;
			if (view == null || tile == null)
			{
				return 1;
			}
			bool horizontal = Direction == ListViewDirection.Horizontal;
			float viewSize = horizontal ? view.rect.height : view.rect.width;
			float tileSize = horizontal ? tile.rect.height : tile.rect.width;
			if (tileSize <= 0f)
			{
				return 1;
			}
			return Mathf.Max(1, Mathf.FloorToInt(viewSize / tileSize));
		}
	}
}

// Stand-in for UIWidgets' ListViewItem: one row (or tile) of a list view, showing the item at Index; a click selects it and a move event navigates from it.
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UIWidgets
{
	public class ListViewItem : MonoBehaviour
	{
		public Image Background;

		public int Index { get; set; } = -1;

		internal ListViewBase Owner;

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (Owner != null)
			{
				Owner.ItemClicked(this);
			}
		}

		public virtual void OnMove(AxisEventData eventData)
		{
			if (Owner != null)
			{
				Owner.ItemMoved(eventData, this);
			}
		}
	}
}

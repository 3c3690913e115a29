// Stand-in for UIWidgets' ListViewBase: the part of a list view that does not depend on its item type: the container of the rows and the selection events.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UIWidgets
{
	[Serializable]
	public class ListViewBaseEvent : UnityEvent<int, ListViewItem>
	{
	}

	[Serializable]
	public class ListViewIndexEvent : UnityEvent<int>
	{
	}

	public abstract class ListViewBase : MonoBehaviour
	{
		public Transform Container;

		public ListViewBaseEvent OnSelect = new ListViewBaseEvent();

		public ListViewIndexEvent OnSelectObject = new ListViewIndexEvent();

		internal abstract void ItemClicked(ListViewItem item);

		internal abstract void ItemMoved(AxisEventData eventData, ListViewItem item);
	}
}

// Stand-in for UIWidgets' ListViewDropIndicator: a marker shown in a list view's container at the place where a dragged item would drop.
using UnityEngine;

namespace UIWidgets
{
	public class ListViewDropIndicator : MonoBehaviour
	{
		public void Show(int index, ListViewBase listView)
		{
			transform.SetParent(listView.Container, false);
			transform.SetSiblingIndex(index);
			gameObject.SetActive(true);
		}

		public void Hide()
		{
			gameObject.SetActive(false);
		}
	}
}

// Stand-in for UIWidgets' Resizable: an element the user resizes by dragging; when the drag ends it runs the listeners of OnEndResize.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UIWidgets
{
	[Serializable]
	public class ResizableEvent : UnityEvent<Resizable>
	{
	}

	public class Resizable : MonoBehaviour
	{
		public ResizableEvent OnEndResize = new ResizableEvent();

		public void OnEndDrag(PointerEventData eventData)
		{
			OnEndResize.Invoke(this);
		}
	}
}

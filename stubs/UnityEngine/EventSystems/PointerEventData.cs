// Stand-in for Unity's PointerEventData: a pointer (mouse or touch) event with its screen position.
namespace UnityEngine.EventSystems
{
	public class PointerEventData : BaseEventData
	{
		public PointerEventData(EventSystem eventSystem) : base(eventSystem)
		{
		}

		public Vector2 position { get; set; }
	}
}

// Stand-in for Unity's AxisEventData: a navigation (move) event with its direction.
namespace UnityEngine.EventSystems
{
	public class AxisEventData : BaseEventData
	{
		public AxisEventData(EventSystem eventSystem) : base(eventSystem)
		{
		}

		public MoveDirection moveDir { get; set; }
	}
}

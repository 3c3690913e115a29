// Stand-in for Unity's BaseEventData: the data of a UI event, tied to the EventSystem that sends it.
namespace UnityEngine.EventSystems
{
	public class BaseEventData
	{
		public BaseEventData(EventSystem eventSystem)
		{
			this.eventSystem = eventSystem;
		}

		protected readonly EventSystem eventSystem;
	}
}

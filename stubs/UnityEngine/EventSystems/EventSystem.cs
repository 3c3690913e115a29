// Stand-in for Unity's EventSystem: holds the current UI selection; the last enabled one is `current`.
namespace UnityEngine.EventSystems
{
	public class EventSystem : UIBehaviour
	{
		public static EventSystem current { get; set; }

		GameObject selected;

		public GameObject currentSelectedGameObject
		{
			get { return selected; }
		}

		public void SetSelectedGameObject(GameObject selected)
		{
			this.selected = selected;
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			current = this;
		}

		protected override void OnDisable()
		{
			if (current == this)
			{
				current = null;
			}
			base.OnDisable();
		}
	}
}

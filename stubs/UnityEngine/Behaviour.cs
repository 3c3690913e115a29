// Stand-in for Unity's Behaviour: a component that can be enabled and disabled.
namespace UnityEngine
{
	public class Behaviour : Component
	{
		internal bool engineEnabled = true;

		public bool enabled
		{
			get { return engineEnabled; }
			set
			{
				if (engineEnabled == value)
					return;
				engineEnabled = value;
				MonoBehaviour mb = this as MonoBehaviour;
				if (mb != null)
					Engine.UpdateState(mb);
			}
		}

		public bool isActiveAndEnabled
		{
			get { return engineEnabled && gameObject != null && gameObject.engineActive; }
		}
	}
}

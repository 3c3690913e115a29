// Stand-in for Unity's ScrollRect: a scrolled view whose scroll position holds its value (0 = bottom, 1 = top).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class ScrollRect : UIBehaviour
	{
		float vertical = 1f;

		public float verticalNormalizedPosition
		{
			get { return vertical; }
			set { vertical = Mathf.Clamp01(value); }
		}
	}
}

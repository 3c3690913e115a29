// Stand-in for Unity's LayoutGroup: the base of the components that lay out their children.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public abstract class LayoutGroup : UIBehaviour
	{
	}
}

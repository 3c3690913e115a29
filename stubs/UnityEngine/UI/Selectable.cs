// Stand-in for Unity's Selectable: a UI control that can be interactable or not, has its state colours, and can take the EventSystem's selection.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Selectable : UIBehaviour
	{
		[SerializeField]
		bool m_Interactable = true;

		[SerializeField]
		ColorBlock m_Colors = ColorBlock.defaultColorBlock;

		public bool interactable
		{
			get { return m_Interactable; }
			set { m_Interactable = value; }
		}

		public ColorBlock colors
		{
			get { return m_Colors; }
			set { m_Colors = value; }
		}

		public virtual bool IsInteractable()
		{
			return m_Interactable;
		}

		public virtual void Select()
		{
			if (EventSystem.current != null)
			{
				EventSystem.current.SetSelectedGameObject(gameObject);
			}
		}
	}
}

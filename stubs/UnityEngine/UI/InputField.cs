// Stand-in for Unity's UI InputField: holds the typed text, shows it in its text component (the placeholder only while empty), runs onValueChanged on a change and onEndEdit when editing ends.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class InputField : Selectable
	{
		[Serializable]
		public class SubmitEvent : UnityEvent<string>
		{
		}

		[Serializable]
		public class OnChangeEvent : UnityEvent<string>
		{
		}

		public Text textComponent;
		public Graphic placeholder;

		[SerializeField]
		string m_Text = "";

		[SerializeField]
		SubmitEvent m_OnEndEdit = new SubmitEvent();

		[SerializeField]
		OnChangeEvent m_OnValueChanged = new OnChangeEvent();

		bool focused;

		public SubmitEvent onEndEdit
		{
			get { return m_OnEndEdit; }
			set { m_OnEndEdit = value; }
		}

		public OnChangeEvent onValueChanged
		{
			get { return m_OnValueChanged; }
			set { m_OnValueChanged = value; }
		}

		public bool isFocused
		{
			get { return focused; }
		}

		public string text
		{
			get { return m_Text; }
			set
			{
				string newText = value ?? "";
				if (newText == m_Text)
				{
					return;
				}
				m_Text = newText;
				if (textComponent != null)
				{
					textComponent.text = m_Text;
				}
				if (placeholder != null)
				{
					placeholder.enabled = m_Text.Length == 0;
				}
				m_OnValueChanged.Invoke(m_Text);
			}
		}

		public void ActivateInputField()
		{
			focused = true;
		}

		public void DeactivateInputField()
		{
			if (!focused)
			{
				return;
			}
			focused = false;
			m_OnEndEdit.Invoke(m_Text);
		}
	}
}

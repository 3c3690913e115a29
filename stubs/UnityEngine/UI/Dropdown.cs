// Stand-in for Unity's UI Dropdown: a list of options and the chosen index; choosing another index shows it in the caption and runs the listeners of onValueChanged.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class Dropdown : Selectable
	{
		[Serializable]
		public class OptionData
		{
			public string text;

			public OptionData()
			{
			}

			public OptionData(string text)
			{
				this.text = text;
			}
		}

		[Serializable]
		public class DropdownEvent : UnityEvent<int>
		{
		}

		public Text captionText;

		[SerializeField]
		List<OptionData> m_Options = new List<OptionData>();

		[SerializeField]
		int m_Value;

		[SerializeField]
		DropdownEvent m_OnValueChanged = new DropdownEvent();

		public List<OptionData> options
		{
			get { return m_Options; }
			set { m_Options = value; RefreshShownValue(); }
		}

		public DropdownEvent onValueChanged
		{
			get { return m_OnValueChanged; }
			set { m_OnValueChanged = value; }
		}

		public int value
		{
			get { return m_Value; }
			set
			{
				if (value == m_Value || m_Options.Count == 0)
				{
					return;
				}
				m_Value = Mathf.Clamp(value, 0, m_Options.Count - 1);
				RefreshShownValue();
				m_OnValueChanged.Invoke(m_Value);
			}
		}

		public void AddOptions(List<string> options)
		{
			foreach (string option in options)
			{
				m_Options.Add(new OptionData(option));
			}
			RefreshShownValue();
		}

		public void ClearOptions()
		{
			m_Options.Clear();
			m_Value = 0;
			RefreshShownValue();
		}

		public void RefreshShownValue()
		{
			if (captionText != null)
			{
				captionText.text = m_Options.Count > 0 ? m_Options[Mathf.Clamp(m_Value, 0, m_Options.Count - 1)].text : "";
			}
		}
	}
}

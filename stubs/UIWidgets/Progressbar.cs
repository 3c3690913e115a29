// Stand-in for UIWidgets' Progressbar: Value out of Max; its texts show the percentage.
using UnityEngine;
using UnityEngine.UI;

namespace UIWidgets
{
	public class Progressbar : MonoBehaviour
	{
		public Text EmptyBarText;
		public Text FullBarText;

		[SerializeField]
		int max = 100;

		[SerializeField]
		int current;

		public int Max
		{
			get { return max; }
			set
			{
				max = value;
				UpdateText();
			}
		}

		public int Value
		{
			get { return current; }
			set
			{
				current = value;
				UpdateText();
			}
		}

		void UpdateText()
		{
			string percent = (max == 0 ? 0 : current * 100 / max) + "%";
			if (EmptyBarText != null)
			{
				EmptyBarText.text = percent;
			}
			if (FullBarText != null)
			{
				FullBarText.text = percent;
			}
		}
	}
}

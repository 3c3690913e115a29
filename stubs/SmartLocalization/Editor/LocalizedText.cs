// Stand-in for SmartLocalization's LocalizedText: each time it is enabled, writes the text for its key into the Text beside it.
using UnityEngine;
using UnityEngine.UI;

namespace SmartLocalization.Editor
{
	public class LocalizedText : MonoBehaviour
	{
		public string localizedKey = "INSERT_KEY_HERE";

		private void OnEnable()
		{
			Text text = GetComponent<Text>();
			if (text != null)
				text.text = LanguageManager.Instance.GetTextValue(localizedKey);
		}
	}
}

// Stand-in for SmartLocalization's LanguageManager: the texts of the language file Localization/en (one key=value a line, "\n" for a line break), loaded once through Resources; a missing key gives the key itself.
using System.Collections.Generic;
using UnityEngine;

namespace SmartLocalization
{
	public class LanguageManager
	{
		private const string languageFile = "Localization/en";

		private static LanguageManager instance;

		private readonly Dictionary<string, string> texts = new Dictionary<string, string>();

		public static LanguageManager Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new LanguageManager();
					instance.load();
				}
				return instance;
			}
		}

		private void load()
		{
			TextAsset file = Resources.Load<TextAsset>(languageFile);
			if (file == null)
			{
				Debug.LogError("LanguageManager: no language file " + languageFile);
				return;
			}
			foreach (string rawLine in file.text.Split('\n'))
			{
				string line = rawLine.TrimEnd('\r');
				int separator = line.IndexOf('=');
				if (separator <= 0)
					continue;
				texts[line.Substring(0, separator).Trim()] = line.Substring(separator + 1).Replace("\\n", "\n");
			}
		}

		public string GetTextValue(string key)
		{
			string value;
			return texts.TryGetValue(key, out value) ? value : key;
		}
	}
}

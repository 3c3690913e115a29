using System.Globalization;
using SmartLocalization;
using UnityEngine;

/// <summary>
/// Language helpers: unit and clock conventions of the user's culture, and a random pick among the
/// numbered variants of a text key ("Prefix.1", "Prefix.2", ...).
/// </summary>
public static class LanguageLoader
{
	public static bool isUsingMetricSystem()
	{
		CultureInfo culture = CultureInfo.CurrentCulture;
		if (culture.Name.Length == 0 || culture.IsNeutralCulture)
		{
			return true;
		}
		return new RegionInfo(culture.Name).IsMetric;
	}

	public static bool isUsing24HourSystem()
	{
		return CultureInfo.CurrentCulture.DateTimeFormat.ShortTimePattern.Contains("H");
	}

	public static string randomLanguageText(string prefix)
	{
		int count = 0;
		while (hasText(prefix + "." + (count + 1)))
		{
			count++;
		}
		if (count == 0)
		{
			return LanguageManager.Instance.GetTextValue(prefix);
		}
		return LanguageManager.Instance.GetTextValue(prefix + "." + Random.Range(1, count + 1));
	}

	private static bool hasText(string key)
	{
		string text = LanguageManager.Instance.GetTextValue(key);
		return !string.IsNullOrEmpty(text) && text != key;
	}
}

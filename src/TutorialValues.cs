using System;
using SmartLocalization;
using UnityEngine;

/// <summary>
/// One tutorial pop-up: its name, picture and localized texts ("UI.Ingame.Tutorial.<name>.Title"
/// and ".Description").
/// </summary>
[Serializable]
public class TutorialValues
{
	public string tutorialName;
	public Sprite image;

	public string getTutorialTitle()
	{
		return LanguageManager.Instance.GetTextValue("UI.Ingame.Tutorial." + tutorialName + ".Title");
	}

	public string getTutorialDescription()
	{
		return LanguageManager.Instance.GetTextValue("UI.Ingame.Tutorial." + tutorialName + ".Description");
	}
}

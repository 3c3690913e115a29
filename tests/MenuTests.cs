/*
 * Drives the splash and main menu scenes through scripted input and checks what the menu shows and
 * stores. Each test starts a scene with Play.Begin, hands steps such as clicks, key presses,
 * dropdown picks and waits to Play.Do, then reads Play.Screen. Play.Screen is a text dump whose
 * first line is "scene: Name", followed by one "text Name: value" or "button Name" line per
 * visible element. Play.Begin with true as its second argument starts again with the saved
 * PlayerPrefs kept, so the first-start and settings tests can see what carries over to a later
 * start.
 */
using System.Linq;
using SmartLocalization;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
	[Fact]
	public void TheSplashDriftsTheCameraThenFadesToTheMainMenuWithItsVersionText()
	{
		Play.Begin("Splash");
		Play.Do("wait 2");
		Assert.StartsWith("scene: Splash", Play.Screen());
		Assert.InRange(Camera.main.transform.localPosition.z, 0.15f, 0.25f);

		// Six more seconds, eight in all, take the splash through its fade, so the main menu must
		// be loaded by then.
		Play.Do("wait 6");
		// The version line is the localized format string filled with Application.version; the
		// trailing newline in the check makes the match cover the whole line, not just a prefix of
		// it.
		string version = string.Format(LanguageManager.Instance.GetTextValue("UI.Menu.About.Version"), Application.version);
		Assert.StartsWith("scene: Main Menu", Play.Screen());
		Assert.Contains("text WelcomeVersionText: " + version + "\n", Play.Screen());
	}

	[Fact]
	public void TheWelcomeTextShowsOnTheFirstStartOnly()
	{
		Play.Begin("Main Menu");
		Assert.Contains("text WelcomeText:", Play.Screen());
		// The first start records the welcome text as shown (1) in PlayerPrefs, which is why the
		// later start with saved data kept skips it.
		Assert.Equal(1, PlayerPrefs.GetInt(PlayerPrefsManager.WELCOME_TEXT_SHOWN));

		Play.Begin("Main Menu", true);
		Assert.DoesNotContain("text WelcomeText:", Play.Screen());
		Assert.Contains("button SinglePlayerButton\n", Play.Screen());
	}

	[Fact]
	public void ThePanelsOpenAndCloseCancelGoesBackAndExitQuits()
	{
		Play.Begin("Main Menu");
		// The first Cancel closes the welcome text that a fresh start shows; the same key later
		// closes the About panel.
		Play.Do("press Cancel", "click AboutButton");
		Assert.Contains("text AboutText:", Play.Screen());
		Play.Do("press Cancel");
		Assert.DoesNotContain("text AboutText:", Play.Screen());
		Assert.Contains("button AboutButton\n", Play.Screen());

		Play.Do("click SettingsButton", "click CameraCategoryButton");
		Assert.Contains("text ControlSnap:", Play.Screen());
		Assert.DoesNotContain("text ControlMove:", Play.Screen());
		Play.Do("press Cancel", "click CustomizeButton");
		Assert.Contains("text CustomizeTitle:", Play.Screen());
		// Back leaves the customize panel, and answering No in the exit dialog returns to the menu
		// without quitting.
		Play.Do("click BackButton", "click ExitButton", "click ExitNoDialogButton");
		Assert.Contains("button ExitButton\n", Play.Screen());
		Assert.False(Host.Game.HasQuit);

		Play.Do("click ExitButton", "click ExitYesDialogButton");
		Assert.True(Host.Game.HasQuit);
	}

	[Fact]
	public void AnErrorHandedOverByTheLevelIsShownWhenNoGameTypeWasChosen()
	{
		Play.Begin("Main Menu");
		string error = LanguageManager.Instance.GetTextValue("UI.Menu.Network.Error.Connect");
		// The error is set before the menu reloads, the way a level hands it over; on load the
		// menu reads it and shows it in the error dialog.
		GlobalValues.Instance.mainMenuError = error;
		SceneManager.LoadScene("Main Menu");
		Play.Do("wait 0.1");
		Assert.Contains("text ErrorText: " + error + "\n", Play.Screen());
		Play.Do("click ErrorDialogButton");
		Assert.Contains("button SinglePlayerButton\n", Play.Screen());
	}

	[Fact]
	public void TheSettingsRowsAreSavedAndAppliedAtTheNextStart()
	{
		Play.Begin("Main Menu");
		// Volume option 5 stores 0.5, and crosshair option 0 stores 1, so a dropdown's index is
		// not always the value it stores.
		Play.Do("press Cancel", "click SettingsButton", "select VolumeDropdown 5", "select QualityDropdown 1", "select CrosshairDropdown 0", "select HandsTransparencyDropdown 2");
		Assert.Equal(0.5f, PlayerPrefs.GetFloat("GameName.Volumen"));
		Assert.Equal(1, PlayerPrefs.GetInt("GameName.QualityLevel"));
		Assert.Equal(1, PlayerPrefs.GetInt(PlayerPrefsManager.Settings_InsideCarCrosshair));
		Assert.Equal(2, PlayerPrefs.GetInt(PlayerPrefsManager.Settings_HandsTransparency));

		// A new start: the engine's volume is back at full until the menu applies the saved settings.
		AudioListener.volume = 1f;
		Play.Begin("Main Menu", true);
		Assert.Equal(0.5f, AudioListener.volume);
		Assert.Equal(1, QualitySettings.GetQualityLevel());
		// The stored crosshair value 1 comes back as showInsideCarCrosshair true once the menu
		// applies the settings.
		Assert.True(GlobalValues.Instance.showInsideCarCrosshair);
		Play.Do("click SettingsButton");
		Assert.Contains("text VolumeDropdownValue: 50%\n", Play.Screen());
	}

	[Fact]
	public void SinglePlayerAndOnlineNeedSteam()
	{
		Play.Begin("Main Menu");
		string steamError = "text ErrorText: " + LanguageManager.Instance.GetTextValue("UI.Menu.SteamError") + "\n";
		Play.Do("press Cancel", "click SinglePlayerButton");
		Assert.Contains(steamError, Play.Screen());
		Play.Do("click ErrorDialogButton", "click NetworkButton");
		Assert.Contains(steamError, Play.Screen());
		Play.Do("click ErrorDialogButton");
		Assert.DoesNotContain("text ErrorText:", Play.Screen());

		// Only once Steam counts as initialized does Single Player open its submenu instead of the
		// error.
		SteamManager.Initialized = true;
		Play.Do("click SinglePlayerButton");
		Assert.Contains("button MissionButton\n", Play.Screen());
		Assert.Contains("button FreeRoamingButton\n", Play.Screen());
	}

	[Fact]
	public void InputSwitchesBetweenMouseAndKeyboardAndController()
	{
		Play.Begin("Main Menu");
		// A controller button switches to controller mode: the cursor hides and a visible button
		// takes the selection so the pad can navigate. A keyboard key switches back, shows the
		// cursor again and clears the selection.
		Play.Do("press Cancel", "press Joystick1Button0");
		Assert.Equal(InputControl.eInputState.Controller, GlobalValues.Instance.inputMode);
		Assert.False(Cursor.visible);
		GameObject selected = EventSystem.current.currentSelectedGameObject;
		Assert.True(selected != null && selected.activeInHierarchy && selected.GetComponent<Button>() != null);

		Play.Do("press Space");
		Assert.Equal(InputControl.eInputState.MouseKeyboard, GlobalValues.Instance.inputMode);
		Assert.True(Cursor.visible);
		Assert.Null(EventSystem.current.currentSelectedGameObject);
	}

	[Fact]
	public void TheMenuMusicMovesToTheNextTrackWhenOneEnds()
	{
		Play.Begin("Main Menu");
		MenuMusic music = Object.FindObjectOfType<MenuMusic>();
		AudioSource source = music.GetComponent<AudioSource>();
		Assert.True(source.isPlaying);
		int track = System.Array.IndexOf(music.soundtrack, source.clip);
		Assert.True(track >= 0);

		// Waiting one second past the clip's length lets it end. The next clip is (track + 1)
		// modulo the soundtrack length, so with three tracks the last one, index 2, wraps to index
		// 0.
		Play.Do("wait " + (source.clip.length + 1));
		Assert.True(source.isPlaying);
		Assert.Same(music.soundtrack[(track + 1) % music.soundtrack.Length], source.clip);
	}
}

/*
 * End-to-end tests of the car's FM radio, driven by Play.Do input scripts. Each test starts the
 * game from the Loading scene and drives the local car until its engine runs. It then checks the
 * radio's info texts, its saved PlayerPrefs values and its audio sources. Helpers write small WAV
 * and MP3 files into a Music folder under Play.dataFolder and point the radio at it through the
 * pause menu's settings. The tests cover mode cycling and its survival across a reload, the engine
 * turning the radio on and off, local playback that skips unreadable files, a user station list,
 * volume steps, and a siren alert muting the radio.
 */
using System;
using System.Diagnostics;
using System.IO;
using SmartLocalization;
using UnityEngine;
using Xunit;

public class CarRadioTests
{
	/// <summary>
	/// Returns the text of a UI object by name; it can be null, which WaitForText treats as empty
	/// and the siren test expects during an alert.
	/// </summary>
	static string Text(string name)
	{
		return CarTests.Text(name);
	}

	/// <summary>
	/// Expectations use the localized string for a key, so they hold in whatever language is
	/// loaded.
	/// </summary>
	static string Lang(string key)
	{
		return LanguageManager.Instance.GetTextValue(key);
	}

	/// <summary>
	/// The saved station is a station name, or "off", "localStraight" or "localRandom", as the mode
	/// test shows.
	/// </summary>
	static string Station()
	{
		return PlayerPrefs.GetString(PlayerPrefsManager.FM_RADIO_STATION_PREFS);
	}

	/// <summary>A 16-bit mono WAV of a tone.</summary>
	static void WriteWav(string path, float seconds, int rate = 8000)
	{
		// One frame per sample; at 1 s and 8000 Hz that is 8000, which the local-music test
		// expects as Thunder's sample count.
		int frames = (int)(seconds * rate);
		using (BinaryWriter w = new BinaryWriter(File.Create(path)))
		{
			// The RIFF size counts the 36 header bytes that follow it plus the data: 36 + 2 ×
			// frames, since each mono 16-bit frame takes 2 bytes.
			w.Write("RIFF".ToCharArray()); w.Write(36 + frames * 2); w.Write("WAVE".ToCharArray());
			// The 16-byte fmt chunk holds PCM format 1, one channel, the rate, a byte rate of rate
			// × 2, a block align of 2 and 16 bits; WWW's ReadWav takes the channels, rate and bits
			// from here.
			w.Write("fmt ".ToCharArray()); w.Write(16); w.Write((short)1); w.Write((short)1); w.Write(rate); w.Write(rate * 2); w.Write((short)2); w.Write((short)16);
			w.Write("data".ToCharArray()); w.Write(frames * 2);
			// A sine that advances 0.3 radians per sample, with an amplitude of 16000 that stays
			// inside a short's range.
			for (int i = 0; i < frames; i++)
				w.Write((short)(16000 * Math.Sin(i * 0.3)));
		}
	}

	/// <summary>An MPEG-1 layer III file of silent mono frames (44.1 kHz, 128 kbit/s, 1152 samples a frame).</summary>
	static void WriteMp3(string path, int frames)
	{
		// One frame is 144 × 128000 / 44100 = 417.96 bytes, floored to 417 with no padding; only
		// the header bytes are set.
		byte[] frame = new byte[417];
		frame[0] = 0xFF; frame[1] = 0xFB; frame[2] = 0x90; frame[3] = 0xC0;
		using (FileStream file = File.Create(path))
			for (int i = 0; i < frames; i++)
				file.Write(frame, 0, frame.Length);
	}

	/// <summary>Runs the game until the radio's text shows what, within a minute of real time (MP3s decode on a worker thread).</summary>
	static void WaitForText(string name, Func<string, bool> what)
	{
		Stopwatch watch = Stopwatch.StartNew();
		// A null text counts as empty, so predicates can call Contains. After 60000 ms the loop
		// returns without failing, so a timeout shows only in what the caller checks next.
		while (!what(Text(name) ?? "") && watch.ElapsedMilliseconds < 60000)
		{
			System.Threading.Thread.Sleep(20);
			// Each round lets both real time and 0.05 s of game time pass.
			Play.Do("wait 0.05");
		}
	}

	/// <summary>Begins the game (setting the music folder in the pause menu's settings) and opens the radio. The
	/// spawned tornadoes are held back, so that no town siren's alert breaks in.</summary>
	static void Begin(string musicDirectory = null)
	{
		Play.Begin("Loading");
		Play.Do("wait 5");
		foreach (Tornado tornado in GameController.Instance.getTornados())
			tornado.startTime = 1000f;
		if (musicDirectory != null)
			SetMusicFolder(musicDirectory);
	}

	static void SetMusicFolder(string folder)
	{
		// The local-music test calls this a second time with the car already running, to move the
		// radio from a missing folder to a real one.
		Play.Do("press Pause", "click SettingsButton", "type RadioDirectoryInputField " + folder, "click BackButton", "click ResumeButton");
	}

	/// <summary>Walks the player to the wheel and starts the engine with the throttle.</summary>
	static CarTornado DriveCar()
	{
		CarTornado car = CarTests.LocalCar;
		CarTests.WalkToTheDriverDoor();
		// Interact takes the driver's seat, and a second of full throttle starts the engine;
		// callers check the radio right after the final 2 s wait.
		Play.Do("press Interact", "wait 1.5", "axis Vertical 1", "wait 1", "axis Vertical 0", "wait 2");
		Assert.True(car.isEngineStarted);
		return car;
	}

	static string MusicFolder()
	{
		string folder = Path.Combine(Play.dataFolder, "Music");
		// The Album subfolder lets the local-music test check that a track inside it (Hail) is
		// also played.
		Directory.CreateDirectory(Path.Combine(folder, "Album"));
		return folder;
	}

	[Fact]
	public void TheModeCyclesOffLocalInOrderShuffledOnlineAndIsSaved()
	{
		Begin();
		// With the engine not yet started, the title shows the off mode.
		Assert.Equal(Lang("UI.Ingame.FM.OffMode"), Text("FMRadioInfoTitle"));
		CarTornado car = DriveCar();
		// Starting the engine brings the radio up in online mode on the first station, shown as
		// its number and name joined by " - ".
		Assert.Equal(Lang("UI.Ingame.FM.OnlineMode"), Text("FMRadioInfoTitle"));
		Assert.Equal("1 - Storm Chaser FM", Text("FMRadioInfoText"));
		Assert.Equal("Storm Chaser FM", Station());

		// Each press moves to the next mode: online, off, local in order, local shuffled, then
		// back to online.
		Play.Do("press ToggleFMRadioMode");
		Assert.Equal(Lang("UI.Ingame.FM.OffMode"), Text("FMRadioInfoTitle"));
		Assert.Equal(Lang("UI.Menu.OFF"), Text("FMRadioInfoText"));
		Assert.Equal("off", Station());
		Assert.False(car.radioPlayer.FMRadioPlayer.isAudioPlaying);

		Play.Do("press ToggleFMRadioMode");
		Assert.Equal(Lang("UI.Ingame.FM.LocalMode.Straight"), Text("FMRadioInfoTitle"));
		Assert.Equal("localStraight", Station());
		Play.Do("press ToggleFMRadioMode");
		Assert.Equal(Lang("UI.Ingame.FM.LocalMode.Random"), Text("FMRadioInfoTitle"));
		Assert.Equal("localRandom", Station());
		Play.Do("press ToggleFMRadioMode");
		Assert.Equal(Lang("UI.Ingame.FM.OnlineMode"), Text("FMRadioInfoTitle"));
		Assert.Equal("Storm Chaser FM", Station());

		// The saved mode is the one the radio comes back in.
		Play.Do("press ToggleFMRadioMode", "press ToggleFMRadioMode");
		// The two presses above go from online to off to localStraight, so after the reload the
		// title must show the plain LocalMode string.
		Play.Begin("Loading", true);
		Play.Do("wait 5");
		Assert.Equal(Lang("UI.Ingame.FM.LocalMode"), Text("FMRadioInfoTitle"));
	}

	[Fact]
	public void WithTheEngineOffNextAndPreviousChangeNothingAndTheRadioPlaysOnceItStarts()
	{
		Begin();
		CarTornado car = DriveCar();
		// Picking QuickChat1 in the car commands stops the engine, as the next assertion checks.
		Play.Do("hold ShowCarCommands", "press QuickChat1", "release ShowCarCommands", "wait 2");
		Assert.False(car.isEngineStarted);
		// Station keys pressed with the engine off must neither start audio nor replace the OFF
		// text.
		Play.Do("press ChangeStation+", "wait 0.1", "press ChangeStation-", "press ChangeStation-", "wait 0.5");
		Assert.False(car.radioPlayer.FMRadioPlayer.isAudioPlaying);
		Assert.Equal(Lang("UI.Menu.OFF"), Text("FMRadioInfoText"));

		// Throttle restarts the engine, and the radio resumes on the first online station.
		Play.Do("axis Vertical 1", "wait 1", "axis Vertical 0", "wait 2");
		Assert.True(car.radioPlayer.FMRadioPlayer.isAudioPlaying);
		Assert.Equal("1 - Storm Chaser FM", Text("FMRadioInfoText"));
		Play.Do("press ToggleFMRadioMode");
		Assert.Equal(Lang("UI.Ingame.FM.OffMode"), Text("FMRadioInfoTitle"));
	}

	[Fact]
	public void LocalMusicPlaysTheFolderInOrderMovesOnAndShowsAnErrorForAnUnreadableFolder()
	{
		// A random name under the temp folder that is never created, so the radio has no folder to
		// read.
		string folder = Path.Combine(Path.GetTempPath(), "no-such-music-" + Guid.NewGuid().ToString("N"));
		Begin(folder);
		CarTornado car = DriveCar();
		// From online, two presses reach local in order, which shows the error for the missing
		// folder.
		Play.Do("press ToggleFMRadioMode", "press ToggleFMRadioMode");
		Assert.Equal(Lang("UI.Ingame.FM.LocalError"), Text("FMRadioInfoText"));

		folder = MusicFolder();
		WriteWav(Path.Combine(folder, "Thunder.wav"), 1f);
		WriteMp3(Path.Combine(folder, "Album", "Hail.mp3"), 40);
		// notes.txt is not music and is left out. Broken.wav has a music extension, but its 9
		// bytes are under the 12 that ReadWav needs and lack the OggS mark, so its clip load
		// fails.
		File.WriteAllText(Path.Combine(folder, "notes.txt"), "not music");
		File.WriteAllText(Path.Combine(folder, "Broken.wav"), "not a wav");
		SetMusicFolder(folder);
		AudioSource source = car.radioPlayer.radioAudioSource;

		// Three files (the text file is left out); the unreadable one shows the error and the radio moves on.
		string[] seen = new string[3];
		// The three files are numbered 1 to 3, but only Thunder and Hail ever play, so four rounds
		// wrap back to a track already seen.
		for (int i = 0; i < 4; i++)
		{
			WaitForText("FMRadioInfoText", t => t.Contains(" - "));
			Assert.Matches("^[123] - (Thunder|Hail)$", Text("FMRadioInfoText"));
			// The leading digit is used as an index into seen, to record which clip played under
			// each number.
			seen[int.Parse(Text("FMRadioInfoText").Substring(0, 1)) - 1] = source.clip.name;
			Assert.True(source.isPlaying);
			// Thunder's 1 s at 8000 Hz gives 8000 samples; Hail's 40 frames of 1152 samples give
			// 46080.
			if (source.clip.name == "Thunder")
				Assert.Equal(8000, source.clip.samples);
			else
				Assert.Equal(40 * 1152, source.clip.samples);
			// A finished track moves on by itself.
			Play.Do("wait " + (source.clip.length + 0.1f).ToString(System.Globalization.CultureInfo.InvariantCulture));
		}
		// Exactly one number never showed, which is the broken WAV's.
		Assert.Single(seen, (string)null);

		// Next and previous.
		WaitForText("FMRadioInfoText", t => t.Contains(" - "));
		string track = Text("FMRadioInfoText");
		// Next must show a different track, and previous must bring back the one noted before it.
		Play.Do("press ChangeStation+");
		WaitForText("FMRadioInfoText", t => t.Contains(" - ") && t != track);
		Play.Do("press ChangeStation-");
		WaitForText("FMRadioInfoText", t => t == track);
		Assert.Equal(track, Text("FMRadioInfoText"));
	}

	[Fact]
	public void AnUnreadableMp3IsPassedOverAndTheNextTrackPlays()
	{
		Begin();
		string folder = MusicFolder();
		WriteWav(Path.Combine(folder, "Thunder.wav"), 1f);
		// Broken.mp3 holds text, so Thunder is the only playable track and it can show only if the
		// broken file is passed over.
		File.WriteAllText(Path.Combine(folder, "Broken.mp3"), "not an mp3");
		SetMusicFolder(folder);
		CarTornado car = DriveCar();
		Play.Do("press ToggleFMRadioMode", "press ToggleFMRadioMode");
		// Between the two plays of the track the radio has been past the broken file once.
		for (int i = 0; i < 2; i++)
		{
			WaitForText("FMRadioInfoText", t => t.EndsWith(" - Thunder"));
			Assert.True(car.radioPlayer.radioAudioSource.isPlaying);
			// The 1.1 s wait outlasts the 1 s clip, so the radio has to move on before the next
			// check.
			Play.Do("wait 1.1");
		}
	}

	[Fact]
	public void OnlineStationsComeFromTheUserStationFileAndStepBothWays()
	{
		Begin();
		// Only Alpha and Beta are numbered, so the # line and the blank lines give no station;
		// each station line reads name;URL;format.
		File.WriteAllText(Path.Combine(Play.dataFolder, "User_FM_Radio_Stations.txt"), "# mine\nAlpha;http://localhost:8000/a.mp3;MP3\n\nBeta;http://localhost:8000/b.ogg;OGG\n");
		// The reload comes after the file is written, and the test then expects the file's
		// stations in place of the built-in one.
		Play.Begin("Loading", true);
		Play.Do("wait 5");
		DriveCar();
		Assert.Equal("1 - Alpha", Text("FMRadioInfoText"));
		Play.Do("press ChangeStation+");
		Assert.Equal("2 - Beta", Text("FMRadioInfoText"));
		Assert.Equal("Beta", Station());
		// Next from the last station wraps to the first, and previous from the first wraps to the
		// last.
		Play.Do("press ChangeStation+");
		Assert.Equal("1 - Alpha", Text("FMRadioInfoText"));
		Play.Do("press ChangeStation-");
		Assert.Equal("2 - Beta", Text("FMRadioInfoText"));
	}

	[Fact]
	public void VolumeStepsByATenthIsSavedAndShownForThreeSeconds()
	{
		Begin();
		CarTornado car = DriveCar();
		AudioSource source = car.radioPlayer.radioAudioSource;
		// The volume starts at 0.4, compared to three decimal places.
		Assert.Equal(0.4f, source.volume, 3);
		Play.Do("press RadioVolumeUp");
		// One press adds 0.1, which is shown as volume × 100 (50) and saved at once.
		Assert.Equal(Lang("UI.Ingame.FM.Volume") + " 50", Text("FMRadioInfoText"));
		Assert.Equal(0.5f, PlayerPrefs.GetFloat(PlayerPrefsManager.FM_RADIO_VOLUME_PREFS), 3);
		// The text is still shown at 2.5 s and gone by 3.5 s, when the station text returns.
		Play.Do("wait 2.5");
		Assert.Equal(Lang("UI.Ingame.FM.Volume") + " 50", Text("FMRadioInfoText"));
		Play.Do("wait 1");
		Assert.Equal("1 - Storm Chaser FM", Text("FMRadioInfoText"));

		Play.Do("press RadioVolumeDown", "press RadioVolumeDown");
		// Two steps down from 0.5 give 0.3, and both the source and the saved value follow.
		Assert.Equal(Lang("UI.Ingame.FM.Volume") + " 30", Text("FMRadioInfoText"));
		Assert.Equal(0.3f, source.volume, 3);
		Assert.Equal(0.3f, PlayerPrefs.GetFloat(PlayerPrefsManager.FM_RADIO_VOLUME_PREFS), 3);

		// With the radio off the volume keys do nothing.
		Play.Do("press ToggleFMRadioMode", "press RadioVolumeUp");
		// One toggle from online reaches off, hence the OFF text.
		Assert.Equal(Lang("UI.Menu.OFF"), Text("FMRadioInfoText"));
		Assert.Equal(0.3f, source.volume, 3);
	}

	[Fact]
	public void TheRadioFollowsTheEngineAndASirenMutesItForTheAlert()
	{
		Begin();
		CarTornado car = DriveCar();
		CarRadioPlayer radio = car.radioPlayer;
		Assert.True(radio.FMRadioPlayer.isAudioPlaying);
		Play.Do("hold ShowCarCommands", "press QuickChat1", "release ShowCarCommands", "wait 0.5");
		Assert.False(car.isEngineStarted);
		Assert.False(radio.FMRadioPlayer.isAudioPlaying);
		Assert.Equal(Lang("UI.Menu.OFF"), Text("FMRadioInfoText"));
		Play.Do("axis Vertical 1", "wait 1", "axis Vertical 0", "wait 2");
		Assert.True(radio.FMRadioPlayer.isAudioPlaying);
		Assert.Equal("1 - Storm Chaser FM", Text("FMRadioInfoText"));

		// A tornado comes near a town siren: the radio goes quiet and the alert plays on its own source.
		GameObject tornadoObject = new GameObject("Tornado");
		tornadoObject.SetActive(false);
		Tornado tornado = tornadoObject.AddComponent<Tornado>();
		tornado.state = Tornado.TornadoState.ENABLED;
		// The tornado is placed 300 units along x from the first town siren; the test relies on
		// that being close enough to set the siren emitting.
		tornado.transform.position = GameController.Instance.townSirens[0].transform.position + new Vector3(300f, 0f, 0f);
		GameController.Instance.addTornado(tornado);
		Play.Do("wait 0.5");
		Assert.True(GameController.Instance.townSirens[0].isEmitting);
		// The radio's own source drops to 0 while the alert plays on EASWarningAudioSource, and
		// FMRadioInfoText reads null meanwhile.
		Assert.Equal(0f, radio.radioAudioSource.volume);
		Assert.True(radio.EASWarningAudioSource.isPlaying);
		Assert.Equal("EMERGENCY ALERT", Text("EASWarningInfoText"));
		Assert.Null(Text("FMRadioInfoText"));

		// Changing seats during the alert (leaving one and taking the other) leaves the radio at its own volume afterwards.
		Play.Do("axis Look Horizontal 2", "wait 0.97", "axis Look Horizontal 0", "axis Look Vertical -1", "wait 1.13", "axis Look Vertical 0", "wait 0.5");
		// The look moves turn the player toward the other seat, and the label confirms the aim
		// before Interact.
		Assert.Equal("Change seat", Text("PlayerInteractionLabel"));
		// The 12 s wait outlasts the alert. After it the player is no longer the driver, yet the
		// radio must be back at 0.4 rather than left at the muted 0.
		Play.Do("press Interact", "wait 12");
		Assert.False(CarTests.LocalPlayer.isCarDriver);
		Assert.False(radio.EASWarningAudioSource.isPlaying);
		Assert.Equal(0.4f, radio.radioAudioSource.volume, 3);
		Assert.Equal("1 - Storm Chaser FM", Text("FMRadioInfoText"));
	}
}

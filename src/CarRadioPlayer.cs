using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using Crosstales.Radio;
using Crosstales.Radio.Model;
using System.IO;
using System.Threading;
using NAudio.Wave;

public class CarRadioPlayer : MonoBehaviour {

    private enum RadioMode
    {
        ONLINE_FM, LOCAL_FILES_STRAIGHT, LOCAL_FILES_RANDOM, OFF
    }
    public enum SeekDirection
    {
        Forward,
        Backward
    }

    private GameController gameController;
    public SimplePlayer FMRadioPlayer;
    public AudioSource radioAudioSource;
    public AudioSource EASWarningAudioSource;
    public AudioClip turnOnRadioAudioClip;
    public AudioClip turnOffRadioAudioClip;
    public AudioClip changeRadioStationAudioClip;
    /// <summary>
    /// The mode selected in memory; it is written to PlayerPrefs only by updateRadioMode, so a
    /// change made while the car is off is replaced the next time playRadioPlayer reads the
    /// preference.
    /// </summary>
    private RadioMode radioMode = RadioMode.OFF;
    private bool isShowingFMRadioVolume = false;
    public Text FMRadioInfoTitle;
    public Text FMRadioInfoText;
    public Text EASWarningInfoText;
    /// <summary>
    /// Seconds the volume readout stays on screen before Update puts the track or station name
    /// back.
    /// </summary>
    private int FMRadioInfoTime = 3;
    private float FMRadioInfoTimer;
    /// <summary>
    /// Each siren's isEmitting value from the previous frame, so that a warning starts only on a
    /// change from false to true.
    /// </summary>
    private bool[] savedSirenState;
    /// <summary>
    /// User volume; the AudioSource is set to radioVolume times radioVolumeMultiplier, for example
    /// 0.4 × 0.5 = 0.2.
    /// </summary>
    private float radioVolume = 0.4f;
    private float radioVolumeMultiplier = 0.5f;
    private bool isEmittingWarning;
    private float warningTime;
    private float warningTimer;


    //For local FM music player
    private bool loadingLocalFile;
    [SerializeField, HideInInspector]
    private int currentIndex;
    private FileInfo[] soundFiles;

    /// <summary>
    /// Compared against Path.GetExtension exactly, so a file ending in ".MP3" is not picked up.
    /// </summary>
    private List<string> validExtensions = new List<string>()
    {
        ".ogg",
        ".wav",
        ".mp3"
    };

    private string absolutePath = "./";
    private bool isCarOn;

    void Awake()
    {
        // Needed before any executeInUpdate call, which the MP3 loader uses to return to the main
        // thread.
        UnityThread.initUnityThread();
    }

    // Use this for initialization
    void Start () {

        gameController = GameController.Instance;
        radioAudioSource = FMRadioPlayer.GetComponent<AudioSource>();
        // All entries start false, so a siren that is already emitting on the first Update counts
        // as newly started.
        savedSirenState = new bool[gameController.townSirens.Length];
        absolutePath = PlayerPrefs.GetString(PlayerPrefsManager.Settings_RadioLocalDirectory, GlobalValues.getLocalMusicPath());
        radioVolume = PlayerPrefs.GetFloat(PlayerPrefsManager.FM_RADIO_VOLUME_PREFS, radioVolume);

        FMRadioPlayer.Manager = gameController.radioManager;
        foreach (RadioStation station in gameController.radioManager.Stations)
        {
            // Station StationData have wrong info abot display name, this avoid call all StationData at boot
            station.UpdateDataAtPlay = false;
        }
        // The factor 0.5 matches the initial radioVolumeMultiplier, so the starting volume agrees
        // with what setRadioVolumeMultiplier would set.
        radioAudioSource.volume = radioVolume * 0.5f;

        FMRadioPlayer.OnStationChange += onRadioStationChanged;
        FMRadioPlayer.OnAudioStart += onRadioAudioStart;
        FMRadioPlayer.enabled = true;

        // The saved value is "off", "localStraight", "localRandom" or, from onRadioStationChanged,
        // a station name; anything else selects online mode. Here only the title and mode are set,
        // because playback waits for playRadioPlayer.
        string radioStation = PlayerPrefs.GetString(PlayerPrefsManager.FM_RADIO_STATION_PREFS, "off");
        if (radioStation == "off")
        {
            radioMode = RadioMode.OFF;
            FMRadioInfoTitle.text = SmartLocalization.LanguageManager.Instance.GetTextValue("UI.Ingame.FM.OffMode");
        }
        else if (radioStation == "localStraight")
        {
            FMRadioInfoTitle.text = SmartLocalization.LanguageManager.Instance.GetTextValue("UI.Ingame.FM.LocalMode");
            radioMode = RadioMode.LOCAL_FILES_STRAIGHT;
        }
        else if (radioStation == "localRandom")
        {
            FMRadioInfoTitle.text = SmartLocalization.LanguageManager.Instance.GetTextValue("UI.Ingame.FM.LocalMode");
            radioMode = RadioMode.LOCAL_FILES_RANDOM;
        }
        else
        {
            FMRadioInfoTitle.text = SmartLocalization.LanguageManager.Instance.GetTextValue("UI.Ingame.FM.OnlineMode");
            radioMode = RadioMode.ONLINE_FM;
        }

        // Scans the folder now so that the local modes have a file list when the car starts.
        ReloadSounds();
    }
	
	// Update is called once per frame
	void Update () {
        if (isShowingFMRadioVolume)
        {
            FMRadioInfoTimer += Time.deltaTime;
            // The timer is reset by showVolumeText, so each volume step keeps the readout up for
            // another three seconds.
            if (FMRadioInfoTimer > FMRadioInfoTime)
            {
                isShowingFMRadioVolume = false;
                switch (radioMode)
                {
                    case RadioMode.OFF:
                        FMRadioInfoText.text = SmartLocalization.LanguageManager.Instance.GetTextValue("UI.Menu.OFF");
                        break;
                    case RadioMode.LOCAL_FILES_STRAIGHT:
                    case RadioMode.LOCAL_FILES_RANDOM:
                        showMusicTrackName();
                        break;
                    case RadioMode.ONLINE_FM:
                        if (FMRadioPlayer.CurrentStation == null)
                        {
                            FMRadioInfoText.text = SmartLocalization.LanguageManager.Instance.GetTextValue("UI.Ingame.FM.OnlineError");
                        }
                        else
                        {
                            showFMStationName(FMRadioPlayer.CurrentStation.Name);
                        }
                        break;
                }
            }
        }

        if (isEmittingWarning)
        {
            warningTimer += Time.deltaTime;
            // Restores the radio's volume with the multiplier in force now.
            if (warningTimer > warningTime)
            {
                // End warning
                radioAudioSource.volume = radioVolume * radioVolumeMultiplier;
                FMRadioInfoText.gameObject.SetActive(true);
                EASWarningInfoText.gameObject.SetActive(false);
                isEmittingWarning = false;
            }
        }
        else if (isCarOn)
        {
            // Auto-advance: once a local track ends, or a load has failed and cleared
            // loadingLocalFile, the next frame moves forward one track; the loading flag stops
            // this from firing again while a file is still loading.
            if (radioMode == RadioMode.LOCAL_FILES_STRAIGHT || radioMode == RadioMode.LOCAL_FILES_RANDOM)
            {
                if (!radioAudioSource.isPlaying && !loadingLocalFile)
                {
                    changeMusicTrack(SeekDirection.Forward);
                }
            }
        }

		if(GlobalValues.Instance.FMRadioWarnings)
        {
            for(int i = 0; i < gameController.townSirens.Length; i++)
            {
                // A warning starts only if none is playing; savedSirenState is still updated, so a
                // siren that starts during a warning does not trigger a second one afterward.
                if(gameController.townSirens[i].isEmitting && !savedSirenState[i] && !isEmittingWarning)
                {
                    turnWarningFMRadio(gameController.townSirens[i].EASAudioWarnings);
                }
                savedSirenState[i] = gameController.townSirens[i].isEmitting;
            }
        }
    }

    // Check if user set new local song files folder
    public void refresh()
    {
        // Reads the directory preference again and compares it with the cached path; only a change
        // causes a rescan.
        if (absolutePath != PlayerPrefs.GetString(PlayerPrefsManager.Settings_RadioLocalDirectory, GlobalValues.getLocalMusicPath()))
        {
            absolutePath = PlayerPrefs.GetString(PlayerPrefsManager.Settings_RadioLocalDirectory, GlobalValues.getLocalMusicPath());
            ReloadSounds();
            // Restarts playback so that a track from the new list is loaded; updateRadioMode does
            // nothing if the car is off.
            if (radioMode == RadioMode.LOCAL_FILES_STRAIGHT || radioMode == RadioMode.LOCAL_FILES_RANDOM)
            {
                // Force push play
                updateRadioMode();
            }
        }
    }

    public void playRadioPlayer()
    {
        if(!GlobalValues.Instance.carFMRadioEnabled())
        {
            FMRadioInfoText.text = SmartLocalization.LanguageManager.Instance.GetTextValue("UI.Ingame.FM.Disabled");
            return;
        }

        // Does nothing while the FM player is already playing or a warning is active.
        if (!FMRadioPlayer.isAudioPlaying && !isEmittingWarning)
        {
            isCarOn = true;
            // Unlike Start, a missing preference here is an empty string, which falls through to
            // online mode.
            string radioStation = PlayerPrefs.GetString(PlayerPrefsManager.FM_RADIO_STATION_PREFS, string.Empty);
            if (radioStation == "off")
            {
                radioMode = RadioMode.OFF;
            }
            else if (radioStation == "localStraight")
            {
                radioMode = RadioMode.LOCAL_FILES_STRAIGHT;
            }
            else if (radioStation == "localRandom")
            {
                radioMode = RadioMode.LOCAL_FILES_RANDOM;
            }
            else
            {
                radioMode = RadioMode.ONLINE_FM;
            }
            // Force to play
            updateRadioMode();
        }
    }

    /// <summary>
    /// Cycles OFF → local in order → local shuffled → online → OFF and applies the new mode right
    /// away.
    /// </summary>
    public void toggleRadioMode()
    {
        if(isEmittingWarning)
        {
            // Avoid turn or toggle on during warning
            return;
        }

        switch (radioMode)
        {
            case RadioMode.OFF:
                radioMode = RadioMode.LOCAL_FILES_STRAIGHT;
                break;
            case RadioMode.LOCAL_FILES_STRAIGHT:
                radioMode = RadioMode.LOCAL_FILES_RANDOM;
                break;
            case RadioMode.LOCAL_FILES_RANDOM:
                radioMode = RadioMode.ONLINE_FM;
                break;
            case RadioMode.ONLINE_FM:
                radioMode = RadioMode.OFF;
                break;
        }
        updateRadioMode();
    }

    /// <summary>
    /// Applies radioMode: each branch stops or starts the FM player, sets the title, saves the mode
    /// and plays a click sound. When a local list or the station list is empty, it shows an error
    /// and returns before that click and before playback starts.
    /// </summary>
    private void updateRadioMode()
    {
        if(!isCarOn)
        {
            return;
        }
        switch(radioMode)
        {
            case RadioMode.OFF:
                FMRadioPlayer.Stop();
                FMRadioInfoText.text = SmartLocalization.LanguageManager.Instance.GetTextValue("UI.Menu.OFF");
                FMRadioInfoTitle.text = SmartLocalization.LanguageManager.Instance.GetTextValue("UI.Ingame.FM.OffMode");
                PlayerPrefs.SetString(PlayerPrefsManager.FM_RADIO_STATION_PREFS, "off");
                FMRadioInfoText.GetComponent<AudioSource>().PlayOneShot(turnOffRadioAudioClip);
                break;
            case RadioMode.LOCAL_FILES_STRAIGHT:
                FMRadioPlayer.Stop();
                FMRadioInfoTitle.text = SmartLocalization.LanguageManager.Instance.GetTextValue("UI.Ingame.FM.LocalMode.Straight");
                PlayerPrefs.SetString(PlayerPrefsManager.FM_RADIO_STATION_PREFS, "localStraight");
                if(soundFiles == null || soundFiles.Length == 0)
                {
                    FMRadioInfoText.text = SmartLocalization.LanguageManager.Instance.GetTextValue("UI.Ingame.FM.LocalError");
                    return;
                }
                FMRadioInfoText.GetComponent<AudioSource>().PlayOneShot(turnOnRadioAudioClip);
                // The FM player is started before the local track; if it begins audio while a
                // local mode is selected, onRadioAudioStart stops it.
                FMRadioPlayer.Play();
                playCurrentTrack();
                break;
            case RadioMode.LOCAL_FILES_RANDOM:
                FMRadioPlayer.Stop();
                FMRadioInfoTitle.text = SmartLocalization.LanguageManager.Instance.GetTextValue("UI.Ingame.FM.LocalMode.Random");
                PlayerPrefs.SetString(PlayerPrefsManager.FM_RADIO_STATION_PREFS, "localRandom");
                if (soundFiles == null || soundFiles.Length == 0)
                {
                    FMRadioInfoText.text = SmartLocalization.LanguageManager.Instance.GetTextValue("UI.Ingame.FM.LocalError");
                    return;
                }
                FMRadioInfoText.GetComponent<AudioSource>().PlayOneShot(turnOnRadioAudioClip);
                FMRadioPlayer.Play();
                playCurrentTrack();
                break;
            case RadioMode.ONLINE_FM:
                FMRadioInfoTitle.text = SmartLocalization.LanguageManager.Instance.GetTextValue("UI.Ingame.FM.OnlineMode");
                if (FMRadioPlayer.Stations == null || FMRadioPlayer.Stations.Count == 0)
                {
                    FMRadioInfoText.text = SmartLocalization.LanguageManager.Instance.GetTextValue("UI.Ingame.FM.OnlineError");
                    return;
                }
                FMRadioInfoText.GetComponent<AudioSource>().PlayOneShot(turnOnRadioAudioClip);
                FMRadioPlayer.Play();
                break;
        }
    }

    /// <summary>
    /// Sends a seek to the local playlist or to the FM station list, depending on the mode; it is
    /// ignored when the radio is off, a warning is active or the car is off.
    /// </summary>
    public void changeTrack(SeekDirection direction)
    {
       
        if ( radioMode== RadioMode.OFF || isEmittingWarning || !isCarOn)
        {
            // Nothing to do :(
            return;
        }
        switch (radioMode)
        {
            case RadioMode.OFF:break;
            case RadioMode.LOCAL_FILES_STRAIGHT:
            case RadioMode.LOCAL_FILES_RANDOM:
                changeMusicTrack(direction);
                break;
            case RadioMode.ONLINE_FM:
                changeFMRadioStation(direction);
                break;
        }
    }

    private void changeFMRadioStation(SeekDirection direction)
    {
        if (FMRadioPlayer.Stations == null || FMRadioPlayer.CountStations() == 0)
        {
            FMRadioInfoText.text = SmartLocalization.LanguageManager.Instance.GetTextValue("UI.Ingame.FM.OnlineError");
            return;
        }
        if (isEmittingWarning)
        {
            return;
        }

        // The station-change sound plays before Next or Previous, and it plays even if the new
        // station then fails to load.
        FMRadioInfoText.GetComponent<AudioSource>().PlayOneShot(changeRadioStationAudioClip);

        switch(direction)
        {
            case SeekDirection.Forward:
                FMRadioPlayer.Next();
                break;
            case SeekDirection.Backward:
                FMRadioPlayer.Previous();
                break;
        }
    }

    /// <summary>
    /// Clearing isCarOn stops the auto-advance in Update and turns updateRadioMode into a no-op;
    /// radioMode is kept for the next start.
    /// </summary>
    public void turnEngineOff()
    {
        isCarOn = false;
        FMRadioPlayer.Stop();
        radioAudioSource.Stop();
        FMRadioInfoText.text = SmartLocalization.LanguageManager.Instance.GetTextValue("UI.Menu.OFF");
    }



    /// <summary>
    /// Starts an emergency broadcast: the radio source is set to volume 0 rather than stopped, so
    /// the stream keeps playing silently, and Update ends the warning after warningAudio.length
    /// seconds.
    /// </summary>
    private void turnWarningFMRadio(AudioClip warningAudio)
    {
        isEmittingWarning = true;
        warningTimer = 0;
        warningTime = warningAudio.length;
        // Pause the FM Radio
        radioAudioSource.volume = 0;

        FMRadioInfoText.gameObject.SetActive(false);
        EASWarningInfoText.gameObject.SetActive(true);

        EASWarningAudioSource.PlayOneShot(warningAudio);
    }

    public void setRadioVolumeMultiplier(float multiplier)
    {
        // During a warning the multiplier is kept; it is applied when the warning ends.
        radioVolumeMultiplier = multiplier;
        if (isEmittingWarning)
        {
            return;
        }
        radioAudioSource.volume = radioVolume * multiplier;
    }

    /// <summary>
    /// Steps of 0.1 clamped to 0..1. During a warning only the warning source changes and nothing
    /// is saved; otherwise the new source volume becomes radioVolume and is saved, so with a
    /// multiplier of 0.5 a volume of 0.2 goes to 0.3, and 0.3 is stored.
    /// </summary>
    public void setRadioVolumeUp()
    {
        if (radioMode == RadioMode.OFF)
        {
            return;
        }
        if (isEmittingWarning)
        {
            EASWarningAudioSource.volume = Mathf.Min(1, EASWarningAudioSource.volume + 0.1f);
            showVolumeText(EASWarningAudioSource.volume);
        }
        else
        {
            radioAudioSource.volume = Mathf.Min(1, radioAudioSource.volume + 0.1f);
            radioVolume = radioAudioSource.volume;
            PlayerPrefs.SetFloat(PlayerPrefsManager.FM_RADIO_VOLUME_PREFS, radioAudioSource.volume);
            showVolumeText(radioAudioSource.volume);
        }
    }

    /// <summary>
    /// Mirrors setRadioVolumeUp with steps of 0.1 down to a floor of 0; for example, 0.05 becomes
    /// 0.
    /// </summary>
    public void setRadioVolumeDown()
    {
        if (radioMode == RadioMode.OFF)
        {
            return;
        }

        if (isEmittingWarning)
        {
            EASWarningAudioSource.volume = Mathf.Max(0, EASWarningAudioSource.volume - 0.1f);
            showVolumeText(EASWarningAudioSource.volume);
        }
        else
        {
            radioAudioSource.volume = Mathf.Max(0, radioAudioSource.volume - 0.1f);
            radioVolume = radioAudioSource.volume;
            PlayerPrefs.SetFloat(PlayerPrefsManager.FM_RADIO_VOLUME_PREFS, radioAudioSource.volume);
            showVolumeText(radioAudioSource.volume);
        }
    }
    private void showVolumeText(float volume)
    {
        FMRadioInfoTimer = 0;
        // Shows the volume as a whole percentage; for example, 0.3 shows as 30.
        FMRadioInfoText.text = SmartLocalization.LanguageManager.Instance.GetTextValue("UI.Ingame.FM.Volume") + " " + Mathf.RoundToInt(volume*100);
        isShowingFMRadioVolume = true;
    }


    /// <summary>
    /// Handles the FM player's audio start: outside online mode it stops the FM player so that it
    /// does not share the AudioSource with local playback.
    /// </summary>
    private void onRadioAudioStart(RadioStation station)
    {
        // Only show current FM station if in FM Online mode
        if (radioMode != RadioMode.ONLINE_FM)
        {
            // Stop to avoid screwing the local music client
            FMRadioPlayer.Stop();
            return;
        }
        showFMStationName(station.Name);
    }

    private void onRadioStationChanged(RadioStation station)
    {
        if (radioMode == RadioMode.ONLINE_FM)
        {
            // The RadioPlayer component is read from the same GameObject, and its new station
            // skips its data update, as in Start.
            FMRadioPlayer.GetComponent<RadioPlayer>().CurrentStation.UpdateDataAtPlay = false;
            FMRadioInfoText.text = SmartLocalization.LanguageManager.Instance.GetTextValue("UI.Ingame.FM.Seeking");
            PlayerPrefs.SetString(PlayerPrefsManager.FM_RADIO_STATION_PREFS, station.Name);
        }
    }


    /// <summary>
    /// Shows the station's 1-based position in the list next to its name; if the name is not found,
    /// the text stays unchanged.
    /// </summary>
    private void showFMStationName(string stationName)
    {
        for (int i = 0; i < FMRadioPlayer.CountStations(); i++)
        {
            if (FMRadioPlayer.GetStations()[i].Name == stationName)
            {
                FMRadioInfoText.text = (i + 1) + " - " + stationName;
                break;
            }
        }
    }

    /// <summary>
    /// Chooses the next local index and starts loading it; it returns without effect while another
    /// file is loading.
    /// </summary>
    private void changeMusicTrack(SeekDirection d)
    {
        if(soundFiles == null || soundFiles.Length == 0  || loadingLocalFile )
        {
            // No songs found or loading song
            return;
        }
        loadingLocalFile = true;
        switch (radioMode)
        {
            case RadioMode.LOCAL_FILES_RANDOM:
                // The integer Range excludes its upper bound, so with 5 files this gives 0 to 4,
                // and it may pick the track that is already playing.
                currentIndex = UnityEngine.Random.Range(0, soundFiles.Length);
                break;
            default:
                if (d == SeekDirection.Forward)
                {
                    // Wraps at the end; with 5 files, index 4 moves to 0.
                    currentIndex = (currentIndex + 1) % soundFiles.Length;
                }
                else
                {
                    // Wraps at the start; with 5 files, index 0 becomes -1 and then 4.
                    currentIndex = currentIndex -1;
                    if(currentIndex < 0)
                    {
                        currentIndex = soundFiles.Length - 1;
                    }
                }
                break;
        }
        playCurrentTrack();
    }

    private void playCurrentTrack()
    {
        // The index can be out of range after a rescan finds fewer files, so it falls back to the
        // first track.
        if (currentIndex >= soundFiles.Length)
        {
            currentIndex = 0;
        }
        FMRadioInfoText.text = SmartLocalization.LanguageManager.Instance.GetTextValue("UI.Ingame.FM.Seeking");
        StartCoroutine(LoadMusicFile(soundFiles[currentIndex].FullName));
    }

    private void showMusicTrackName()
    {
        if (radioAudioSource.clip != null)
        {
            FMRadioInfoText.text = (currentIndex + 1) + " - " + radioAudioSource.clip.name;
        }
    }


    /// <summary>
    /// Rescans absolutePath and its subfolders; a missing or unreadable directory shows the local
    /// error and leaves an empty list, which the local modes and changeMusicTrack then refuse to
    /// play.
    /// </summary>
    private void ReloadSounds()
    {
        try
        {
            DirectoryInfo sounds = new DirectoryInfo(absolutePath);
            soundFiles = sounds.GetFiles("*.*", SearchOption.AllDirectories)
            .Where(f => IsValidFileType(f.Name)).ToArray();
        }
        catch (System.Exception)
        {
            FMRadioInfoText.text = SmartLocalization.LanguageManager.Instance.GetTextValue("UI.Ingame.FM.LocalError");
            soundFiles = new FileInfo[0];
        }
    }

    private bool IsValidFileType(string fileName)
    {
        return validExtensions.Contains(Path.GetExtension(fileName));
    }

    IEnumerator LoadMusicFile(string path)
    {
        // Set again here because updateRadioMode calls playCurrentTrack directly, without going
        // through changeMusicTrack.
        loadingLocalFile = true;
        // Stops the old track first so that Update does not take the silence during loading as a
        // finished track; loadingLocalFile blocks it meanwhile.
        radioAudioSource.Stop();
        if(Path.GetExtension(path) == ".mp3")
        {
            // MP3 decoding runs on a thread-pool thread so that the frame does not stall; the
            // coroutine itself returns at once, and the rest happens in the queued callbacks.
            ThreadPool.QueueUserWorkItem(delegate (object obj) {
                // Each load keeps its own reader and samples, so overlapping loads do not mix them.
                int samples;
                AudioFileReader audioFileReader;
                float[] audioData;
                try
                {
                    // AudioFileReader produces 32-bit float samples, which can go straight into
                    // AudioClip.SetData.
                    audioFileReader = new AudioFileReader(path);
                    // Length is in bytes of float output: a quarter of it in floats, read
                    // interleaved, so the clip has samples / channels per channel.
                    audioData = new float[(int)(audioFileReader.Length / sizeof(float))];
                    samples = audioFileReader.Read(audioData, 0, audioData.Length);
                    audioFileReader.Dispose();
                }
                catch (Exception)
                {
                    // The failure handler touches Unity UI, so it is queued to run on the main
                    // thread.
                    UnityThread.executeInUpdate(failedMusicFile);
                    return;
                }
                // AudioClip and AudioSource may only be used on the main thread, so the clip is
                // built in a callback run from Unity's update.
                UnityThread.executeInUpdate(() => {
                    // The length passed is per channel; for example, 10 s of stereo at 44100 Hz is
                    // 882000 floats, which gives 441000 samples per channel.
                    AudioClip audioClip = AudioClip.Create(Path.GetFileNameWithoutExtension(path), samples / audioFileReader.WaveFormat.Channels, audioFileReader.WaveFormat.Channels, audioFileReader.WaveFormat.SampleRate, false);
                    audioClip.SetData(audioData, 0);
                    radioAudioSource.clip = audioClip;
                    radioAudioSource.Play();
                    showMusicTrackName();
                    loadingLocalFile = false;
                });
            });
          
        }
        else
        {
            WWW www = new WWW("file://" + path);
            AudioClip audioClip = www.GetAudioClip();
            // Other formats load through WWW; each frame yields until the clip is loaded or fails.
            while (audioClip.loadState != AudioDataLoadState.Loaded)
            {
                if (audioClip.loadState == AudioDataLoadState.Failed)
                {
                    failedMusicFile();
                    yield break;
                }
                yield return www;
            }
            // The name is what showMusicTrackName displays.
            audioClip.name = Path.GetFileNameWithoutExtension(path);
            radioAudioSource.clip = audioClip;
            radioAudioSource.Play();
            showMusicTrackName();
            loadingLocalFile = false;
        }
    }

    // An unreadable file shows the local error; the next frame moves on to the next track.
    private void failedMusicFile()
    {
        FMRadioInfoText.text = SmartLocalization.LanguageManager.Instance.GetTextValue("UI.Ingame.FM.LocalError");
        loadingLocalFile = false;
    }
}

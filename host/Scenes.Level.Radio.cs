// The level's part of the car radio: Crosstales' radio manager with the user's station list (the file GlobalValues
// writes in the data folder) and the town sirens (GameController.townSirens) whose EAS warning the car radios play.
// The warning is a silent clip of its length; the siren's own sound is a blank.
using UnityEngine;

namespace Host
{
	public static partial class Scenes
	{
		static readonly Vector3[] townSirenPositions = { new Vector3(0f, 12f, 150f), new Vector3(-500f, 12f, 350f) };

		static void Radio(GameController controller)
		{
			controller.radioManager = Make.Go("RadioManager").AddComponent<Crosstales.Radio.RadioManager>();
			controller.radioManager.UserStationsFile = "User_FM_Radio_Stations.txt";

			Transform sirens = Make.Go("TownSirens").transform;
			AudioClip warning = AudioClip.Create("EASWarning", 44100 * 12, 1, 44100, false);
			controller.townSirens = new TornadoSiren[townSirenPositions.Length];
			for (int i = 0; i < townSirenPositions.Length; i++)
			{
				GameObject siren = Make.Go("TownSiren" + i, sirens);
				siren.transform.position = townSirenPositions[i];
				AudioSource sound = siren.AddComponent<AudioSource>();
				sound.clip = Make.Blank<AudioClip>("Siren");
				sound.loop = true;
				controller.townSirens[i] = siren.AddComponent<TornadoSiren>();
				controller.townSirens[i].EASAudioWarnings = warning;
			}
		}
	}
}

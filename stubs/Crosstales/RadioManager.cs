// Stand-in for Crosstales Radio's RadioManager: the list of stations the players choose from, read at Awake from the
// user's station file (UserStationsFile, under Application.persistentDataPath): one station a line, "Name;Url;Format",
// lines starting with # are comments.
using System.Collections.Generic;
using System.IO;
using Crosstales.Radio.Model;
using UnityEngine;

namespace Crosstales.Radio
{
	public class RadioManager : MonoBehaviour
	{
		public List<RadioStation> Stations = new List<RadioStation>();
		public string UserStationsFile = string.Empty;

		void Awake()
		{
			string path = Path.Combine(Application.persistentDataPath, UserStationsFile);
			if (UserStationsFile.Length == 0 || !File.Exists(path))
				return;
			foreach (string line in File.ReadAllLines(path))
			{
				string[] parts = line.Trim().Split(';');
				if (parts[0].Length == 0 || parts[0].StartsWith("#"))
					continue;
				Stations.Add(new RadioStation { Name = parts[0].Trim(), Url = parts.Length > 1 ? parts[1].Trim() : string.Empty });
			}
		}
	}
}

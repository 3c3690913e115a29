// Stand-in for Crosstales Radio's SimplePlayer: steps through the manager's stations and plays the current one on the RadioPlayer beside it, telling its listeners of station changes (each time a stopped player tunes in) and audio starts.
using System.Collections.Generic;
using Crosstales.Radio.Model;
using UnityEngine;

namespace Crosstales.Radio
{
	public class SimplePlayer : MonoBehaviour
	{
		public RadioManager Manager;

		public event StationChange OnStationChange;
		public event AudioStart OnAudioStart;

		private int stationIndex = -1;

		private RadioPlayer player
		{
			get
			{
				RadioPlayer radioPlayer = GetComponent<RadioPlayer>();
				if (radioPlayer == null)
					radioPlayer = gameObject.AddComponent<RadioPlayer>();
				return radioPlayer;
			}
		}

		public List<RadioStation> Stations
		{
			get { return Manager == null ? null : Manager.Stations; }
		}

		public RadioStation CurrentStation
		{
			get { return player.CurrentStation; }
		}

		public bool isAudioPlaying
		{
			get { return player.isAudioPlaying; }
		}

		public int CountStations()
		{
			return Stations == null ? 0 : Stations.Count;
		}

		public List<RadioStation> GetStations()
		{
			return Stations == null ? new List<RadioStation>() : Stations;
		}

		public void Play()
		{
			if (CountStations() == 0)
				return;
			if (!player.isAudioPlaying)
				changeStation(Mathf.Max(0, stationIndex) % CountStations());
			player.Play();
			if (OnAudioStart != null)
				OnAudioStart(player.CurrentStation);
		}

		public void Stop()
		{
			player.Stop();
		}

		public void Next()
		{
			if (CountStations() == 0)
				return;
			stationIndex = (stationIndex + 1) % CountStations();
			player.Stop();
			Play();
		}

		public void Previous()
		{
			if (CountStations() == 0)
				return;
			stationIndex = (Mathf.Max(0, stationIndex) - 1 + CountStations()) % CountStations();
			player.Stop();
			Play();
		}

		private void changeStation(int index)
		{
			stationIndex = index;
			player.CurrentStation = Stations[index];
			if (OnStationChange != null)
				OnStationChange(player.CurrentStation);
		}
	}
}

// Stand-in for the PlayFab title's server side, kept in this process: the title data (the title's settings, read from
// resources/PlayFab/TitleData.txt, one KEY=value a line), accounts and their user data.
using System;
using System.Collections.Generic;
using PlayFab.ClientModels;
using UnityEngine;

namespace PlayFab
{
	public static class PlayFabStandInServer
	{
		private static Dictionary<string, string> titleData;

		public static Dictionary<string, string> TitleData
		{
			get
			{
				if (titleData == null) {
					titleData = new Dictionary<string, string>();
					TextAsset file = Resources.Load<TextAsset>("PlayFab/TitleData");
					foreach (string line in file == null ? new string[0] : file.text.Split('\n')) {
						int equals = line.IndexOf('=');
						if (equals > 0) {
							titleData[line.Substring(0, equals).Trim()] = line.Substring(equals + 1).TrimEnd('\r');
						}
					}
				}
				return titleData;
			}
		}

		/// <summary>A fresh title: the title data read again, no accounts.</summary>
		public static void Clear()
		{
			titleData = null;
			steamAccounts.Clear();
			userData.Clear();
			PlayFabClientAPI.loggedInPlayFabId = null;
		}

		internal static readonly Dictionary<ulong, string> steamAccounts = new Dictionary<ulong, string>();
		internal static readonly Dictionary<string, Dictionary<string, UserDataRecord>> userData = new Dictionary<string, Dictionary<string, UserDataRecord>>();

		internal static string NewPlayFabId()
		{
			return Guid.NewGuid().ToString("N").Substring(0, 16).ToUpperInvariant();
		}
	}
}

// Stand-in for the PlayFab title's server side, kept in this process: the title data (empty unless set, as on PlayFab's Game Manager), accounts and their user data.
using System;
using System.Collections.Generic;
using PlayFab.ClientModels;

namespace PlayFab
{
	public static class PlayFabStandInServer
	{
		public static readonly Dictionary<string, string> TitleData = new Dictionary<string, string>();

		internal static readonly Dictionary<ulong, string> steamAccounts = new Dictionary<ulong, string>();
		internal static readonly Dictionary<string, Dictionary<string, UserDataRecord>> userData = new Dictionary<string, Dictionary<string, UserDataRecord>>();

		internal static string NewPlayFabId()
		{
			return Guid.NewGuid().ToString("N").Substring(0, 16).ToUpperInvariant();
		}
	}
}

// Stand-in for Steamworks.NET's SteamFriends: persona names (the local user's is the system user name) and the overlay, which does not exist here.
using System;

namespace Steamworks
{
	public static class SteamFriends
	{
		public static string GetPersonaName()
		{
			return SteamAPI.Ready ? Environment.UserName : string.Empty;
		}

		public static string GetFriendPersonaName(CSteamID steamIDFriend)
		{
			if (SteamAPI.Ready && steamIDFriend.m_SteamID == SteamUser.GetSteamID().m_SteamID) {
				return GetPersonaName();
			}
			return "[unknown]";
		}

		public static void ActivateGameOverlayToWebPage(string pchURL)
		{
		}
	}
}

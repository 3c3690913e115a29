// Stand-in for Steamworks.NET's callback and result structs used here (leaderboards, screenshots), with Steam's callback ids.
namespace Steamworks
{
	public struct LeaderboardFindResult_t
	{
		public const int k_iCallback = 1104;
		public SteamLeaderboard_t m_hSteamLeaderboard;
		public byte m_bLeaderboardFound;
	}

	public struct LeaderboardScoresDownloaded_t
	{
		public const int k_iCallback = 1105;
		public SteamLeaderboard_t m_hSteamLeaderboard;
		public SteamLeaderboardEntries_t m_hSteamLeaderboardEntries;
		public int m_cEntryCount;
	}

	public struct LeaderboardScoreUploaded_t
	{
		public const int k_iCallback = 1106;
		public byte m_bSuccess;
		public SteamLeaderboard_t m_hSteamLeaderboard;
		public int m_nScore;
		public byte m_bScoreChanged;
		public int m_nGlobalRankNew;
		public int m_nGlobalRankPrevious;
	}

	/// <summary>
	/// Unlike Steamworks.NET's struct, this one has no m_hUGC field for attached user content.
	/// </summary>
	public struct LeaderboardEntry_t
	{
		public CSteamID m_steamIDUser;
		public int m_nGlobalRank;
		public int m_nScore;
		public int m_cDetails;
	}

	public struct ScreenshotReady_t
	{
		public const int k_iCallback = 2301;
		public ScreenshotHandle m_hLocal;
		public EResult m_eResult;
	}
}

// Stand-in for Steamworks.NET's SteamUserStats leaderboards: boards are opened by name and keep the scores uploaded in this process, ranked highest first (ties by earlier upload).
using System.Collections.Generic;

namespace Steamworks
{
	public static class SteamUserStats
	{
		private class Entry
		{
			public ulong user;
			public int score;
			public int[] details;
			public long order;
		}

		private class Board
		{
			public string name;
			public ulong handle;
			public readonly List<Entry> entries = new List<Entry>();

			public void Rank()
			{
				entries.Sort((a, b) => a.score != b.score ? b.score.CompareTo(a.score) : a.order.CompareTo(b.order));
			}

			public int RankOf(ulong user)
			{
				for (int i = 0; i < entries.Count; i++) {
					if (entries[i].user == user) {
						return i + 1;
					}
				}
				return 0;
			}
		}

		private static readonly List<Board> boards = new List<Board>();
		private static readonly Dictionary<ulong, List<LeaderboardEntry_t>> downloads = new Dictionary<ulong, List<LeaderboardEntry_t>>();
		private static readonly Dictionary<ulong, List<int[]>> downloadDetails = new Dictionary<ulong, List<int[]>>();
		private static ulong lastDownload;
		private static long lastUpload;

		public static SteamAPICall_t FindLeaderboard(string pchLeaderboardName)
		{
			if (!SteamAPI.Ready) {
				return SteamAPICall_t.Invalid;
			}
			Board board = null;
			foreach (Board b in boards) {
				if (b.name == pchLeaderboardName) {
					board = b;
				}
			}
			// Unlike Steam's FindLeaderboard, which reports m_bLeaderboardFound 0 for an unknown
			// name, this creates the board, with handles numbered from 1 in order of creation.
			if (board == null) {
				board = new Board { name = pchLeaderboardName, handle = (ulong)boards.Count + 1 };
				boards.Add(board);
			}
			return SteamAPI.Complete(new LeaderboardFindResult_t { m_hSteamLeaderboard = new SteamLeaderboard_t(board.handle), m_bLeaderboardFound = 1 });
		}

		public static SteamAPICall_t UploadLeaderboardScore(SteamLeaderboard_t hSteamLeaderboard, ELeaderboardUploadScoreMethod eLeaderboardUploadScoreMethod, int nScore, int[] pScoreDetails, int cScoreDetailsCount)
		{
			if (!SteamAPI.Ready) {
				return SteamAPICall_t.Invalid;
			}
			Board board = Find(hSteamLeaderboard);
			LeaderboardScoreUploaded_t result = new LeaderboardScoreUploaded_t { m_hSteamLeaderboard = hSteamLeaderboard, m_nScore = nScore };
			if (board != null) {
				ulong user = SteamUser.GetSteamID().m_SteamID;
				int previousRank = board.RankOf(user);
				Entry entry = previousRank > 0 ? board.entries[previousRank - 1] : null;
				// KeepBest keeps only a higher score here, where Steam goes by the board's sort
				// method, so a lower score never counts as better.
				bool change = entry == null || eLeaderboardUploadScoreMethod != ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodKeepBest || nScore > entry.score;
				if (change) {
					if (entry == null) {
						entry = new Entry { user = user };
						board.entries.Add(entry);
					}
					entry.score = nScore;
					entry.order = ++lastUpload;
					// Steam keeps at most 64 details (k_cLeaderboardDetailsMax); this stub keeps
					// any number.
					entry.details = new int[pScoreDetails == null ? 0 : System.Math.Min(cScoreDetailsCount, pScoreDetails.Length)];
					if (pScoreDetails != null) {
						System.Array.Copy(pScoreDetails, entry.details, entry.details.Length);
					}
					board.Rank();
				}
				result.m_bSuccess = 1;
				result.m_bScoreChanged = (byte)(change ? 1 : 0);
				result.m_nGlobalRankPrevious = previousRank;
				result.m_nGlobalRankNew = board.RankOf(user);
			}
			return SteamAPI.Complete(result);
		}

		public static SteamAPICall_t DownloadLeaderboardEntries(SteamLeaderboard_t hSteamLeaderboard, ELeaderboardDataRequest eLeaderboardDataRequest, int nRangeStart, int nRangeEnd)
		{
			if (!SteamAPI.Ready) {
				return SteamAPICall_t.Invalid;
			}
			Board board = Find(hSteamLeaderboard);
			List<LeaderboardEntry_t> rows = new List<LeaderboardEntry_t>();
			List<int[]> rowDetails = new List<int[]>();
			if (board != null) {
				int userRank = board.RankOf(SteamUser.GetSteamID().m_SteamID);
				int first = nRangeStart;
				int last = nRangeEnd;
				if (eLeaderboardDataRequest == ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobalAroundUser) {
					first = userRank + nRangeStart;
					last = userRank == 0 ? 0 : userRank + nRangeEnd;
				} else if (eLeaderboardDataRequest == ELeaderboardDataRequest.k_ELeaderboardDataRequestFriends) {
					first = userRank;
					last = userRank;
				}
				for (int rank = System.Math.Max(1, first); rank <= last && rank <= board.entries.Count; rank++) {
					Entry entry = board.entries[rank - 1];
					rows.Add(new LeaderboardEntry_t { m_steamIDUser = new CSteamID(entry.user), m_nGlobalRank = rank, m_nScore = entry.score, m_cDetails = entry.details.Length });
					rowDetails.Add(entry.details);
				}
			}
			lastDownload++;
			downloads[lastDownload] = rows;
			downloadDetails[lastDownload] = rowDetails;
			return SteamAPI.Complete(new LeaderboardScoresDownloaded_t { m_hSteamLeaderboard = hSteamLeaderboard, m_hSteamLeaderboardEntries = new SteamLeaderboardEntries_t(lastDownload), m_cEntryCount = rows.Count });
		}

		public static bool GetDownloadedLeaderboardEntry(SteamLeaderboardEntries_t hSteamLeaderboardEntries, int index, out LeaderboardEntry_t pLeaderboardEntry, int[] pDetails, int cDetailsMax)
		{
			pLeaderboardEntry = new LeaderboardEntry_t();
			List<LeaderboardEntry_t> rows;
			if (!downloads.TryGetValue(hSteamLeaderboardEntries.m_SteamLeaderboardEntries, out rows) || index < 0 || index >= rows.Count) {
				return false;
			}
			pLeaderboardEntry = rows[index];
			if (pDetails != null) {
				int[] details = downloadDetails[hSteamLeaderboardEntries.m_SteamLeaderboardEntries][index];
				System.Array.Copy(details, pDetails, System.Math.Min(details.Length, System.Math.Min(cDetailsMax, pDetails.Length)));
			}
			return true;
		}

		private static Board Find(SteamLeaderboard_t hSteamLeaderboard)
		{
			foreach (Board board in boards) {
				if (board.handle == hSteamLeaderboard.m_SteamLeaderboard) {
					return board;
				}
			}
			return null;
		}
	}
}

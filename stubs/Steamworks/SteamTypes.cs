// Stand-in for Steamworks.NET's handle and id types (CSteamID, CGameID, AppId_t, HAuthTicket, SteamAPICall_t, SteamLeaderboard_t, SteamLeaderboardEntries_t, ScreenshotHandle).
namespace Steamworks
{
	/// <summary>
	/// Unlike Steamworks.NET's, these structs define no == or != operators and no conversions, so
	/// callers compare the public fields.
	/// </summary>
	public struct CSteamID
	{
		public static readonly CSteamID Nil = new CSteamID();

		public ulong m_SteamID;

		public CSteamID(ulong ulSteamID)
		{
			m_SteamID = ulSteamID;
		}

		public override string ToString()
		{
			return m_SteamID.ToString();
		}
	}

	public struct AppId_t
	{
		public static readonly AppId_t Invalid = new AppId_t(0);

		public uint m_AppId;

		public AppId_t(uint value)
		{
			m_AppId = value;
		}

		public override string ToString()
		{
			return m_AppId.ToString();
		}
	}

	public struct CGameID
	{
		public ulong m_GameID;

		public CGameID(AppId_t nAppID)
		{
			m_GameID = nAppID.m_AppId;
		}

		public override string ToString()
		{
			return m_GameID.ToString();
		}
	}

	public struct HAuthTicket
	{
		public static readonly HAuthTicket Invalid = new HAuthTicket(0);

		public uint m_HAuthTicket;

		public HAuthTicket(uint value)
		{
			m_HAuthTicket = value;
		}

		public override string ToString()
		{
			return m_HAuthTicket.ToString();
		}
	}

	public struct SteamAPICall_t
	{
		public static readonly SteamAPICall_t Invalid = new SteamAPICall_t(0);

		public ulong m_SteamAPICall;

		public SteamAPICall_t(ulong value)
		{
			m_SteamAPICall = value;
		}

		public override string ToString()
		{
			return m_SteamAPICall.ToString();
		}
	}

	public struct SteamLeaderboard_t
	{
		public ulong m_SteamLeaderboard;

		public SteamLeaderboard_t(ulong value)
		{
			m_SteamLeaderboard = value;
		}

		public override string ToString()
		{
			return m_SteamLeaderboard.ToString();
		}
	}

	public struct SteamLeaderboardEntries_t
	{
		public ulong m_SteamLeaderboardEntries;

		public SteamLeaderboardEntries_t(ulong value)
		{
			m_SteamLeaderboardEntries = value;
		}

		public override string ToString()
		{
			return m_SteamLeaderboardEntries.ToString();
		}
	}

	public struct ScreenshotHandle
	{
		public static readonly ScreenshotHandle Invalid = new ScreenshotHandle(0);

		public uint m_ScreenshotHandle;

		public ScreenshotHandle(uint value)
		{
			m_ScreenshotHandle = value;
		}

		public override string ToString()
		{
			return m_ScreenshotHandle.ToString();
		}
	}
}

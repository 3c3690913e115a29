// Stand-in for Steamworks.NET's enums used here: EResult, ELeaderboardUploadScoreMethod, ELeaderboardDataRequest.
namespace Steamworks
{
	/// <summary>
	/// Steam's EResult has many more codes; only three are here.
	/// </summary>
	public enum EResult
	{
		k_EResultOK = 1,
		k_EResultFail = 2,
		k_EResultFileNotFound = 9
	}

	public enum ELeaderboardUploadScoreMethod
	{
		k_ELeaderboardUploadScoreMethodNone = 0,
		k_ELeaderboardUploadScoreMethodKeepBest = 1,
		k_ELeaderboardUploadScoreMethodForceUpdate = 2
	}

	public enum ELeaderboardDataRequest
	{
		k_ELeaderboardDataRequestGlobal = 0,
		k_ELeaderboardDataRequestGlobalAroundUser = 1,
		k_ELeaderboardDataRequestFriends = 2
	}
}

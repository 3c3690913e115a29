// Stand-in for Steamworks.NET's SteamUtils: without a Steam client the running app has no Steam app id.
namespace Steamworks
{
	public static class SteamUtils
	{
		public static AppId_t GetAppID()
		{
			return AppId_t.Invalid;
		}
	}
}

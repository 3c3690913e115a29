// Stand-in for the PlayFab SDK's PlayFabError and PlayFabErrorCode: why a call failed.
namespace PlayFab
{
	public enum PlayFabErrorCode
	{
		InvalidParams,
		NotAuthenticated,
		InvalidSteamTicket,
		AccountNotFound
	}

	public class PlayFabError
	{
		public int HttpCode;
		public string HttpStatus;
		public PlayFabErrorCode Error;
		public string ErrorMessage;

		public string GenerateErrorReport()
		{
			return string.Format("{0} ({1} {2}): {3}", Error, HttpCode, HttpStatus, ErrorMessage);
		}
	}
}

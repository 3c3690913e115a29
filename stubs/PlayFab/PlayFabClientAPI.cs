// Stand-in for the PlayFab SDK's PlayFabClientAPI: the client calls this project makes, answered by the in-process PlayFabStandInServer a frame later; a login needs a Steam ticket issued in this process.
using System;
using System.Collections.Generic;
using PlayFab.ClientModels;
using Steamworks;

namespace PlayFab
{
	public static class PlayFabClientAPI
	{
		internal static string loggedInPlayFabId;

		public static void LoginWithSteam(LoginWithSteamRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback)
		{
			CSteamID steamId;
			// request.TitleId is never read in this stub, where the real SDK throws when neither
			// the request nor PlayFabSettings has a title id.
			if (request == null || !SteamUser.IsValidTicket(request.SteamTicket, out steamId)) {
				Fail(errorCallback, 400, PlayFabErrorCode.InvalidSteamTicket, "Steam API AuthenticateUserTicket error response: invalid ticket");
				return;
			}
			string playFabId;
			if (!PlayFabStandInServer.steamAccounts.TryGetValue(steamId.m_SteamID, out playFabId)) {
				if (request.CreateAccount != true) {
					Fail(errorCallback, 400, PlayFabErrorCode.AccountNotFound, "User not found");
					return;
				}
				playFabId = PlayFabStandInServer.NewPlayFabId();
				PlayFabStandInServer.steamAccounts[steamId.m_SteamID] = playFabId;
			}
			loggedInPlayFabId = playFabId;
			Succeed(resultCallback, new LoginResult { PlayFabId = playFabId });
		}

		public static void GetPhotonAuthenticationToken(GetPhotonAuthenticationTokenRequest request, Action<GetPhotonAuthenticationTokenResult> resultCallback, Action<PlayFabError> errorCallback)
		{
			if (!CheckLogin(errorCallback)) {
				return;
			}
			Succeed(resultCallback, new GetPhotonAuthenticationTokenResult { PhotonCustomAuthenticationToken = Guid.NewGuid().ToString("N") });
		}

		public static void GetTitleData(GetTitleDataRequest request, Action<GetTitleDataResult> resultCallback, Action<PlayFabError> errorCallback)
		{
			if (!CheckLogin(errorCallback)) {
				return;
			}
			Dictionary<string, string> data = new Dictionary<string, string>();
			foreach (KeyValuePair<string, string> pair in PlayFabStandInServer.TitleData) {
				if (request == null || request.Keys == null || request.Keys.Contains(pair.Key)) {
					data[pair.Key] = pair.Value;
				}
			}
			Succeed(resultCallback, new GetTitleDataResult { Data = data });
		}

		public static void GetUserData(GetUserDataRequest request, Action<GetUserDataResult> resultCallback, Action<PlayFabError> errorCallback)
		{
			if (!CheckLogin(errorCallback)) {
				return;
			}
			string playFabId = request == null || string.IsNullOrEmpty(request.PlayFabId) ? loggedInPlayFabId : request.PlayFabId;
			Dictionary<string, UserDataRecord> data = new Dictionary<string, UserDataRecord>();
			Dictionary<string, UserDataRecord> stored;
			if (PlayFabStandInServer.userData.TryGetValue(playFabId, out stored)) {
				foreach (KeyValuePair<string, UserDataRecord> pair in stored) {
					if (request == null || request.Keys == null || request.Keys.Contains(pair.Key)) {
						data[pair.Key] = new UserDataRecord { Value = pair.Value.Value };
					}
				}
			}
			Succeed(resultCallback, new GetUserDataResult { Data = data });
		}

		public static void UpdateUserData(UpdateUserDataRequest request, Action<UpdateUserDataResult> resultCallback, Action<PlayFabError> errorCallback)
		{
			if (!CheckLogin(errorCallback)) {
				return;
			}
			if (request == null || request.Data == null) {
				Fail(errorCallback, 400, PlayFabErrorCode.InvalidParams, "Invalid input parameters: Data is required");
				return;
			}
			Dictionary<string, UserDataRecord> stored;
			if (!PlayFabStandInServer.userData.TryGetValue(loggedInPlayFabId, out stored)) {
				stored = new Dictionary<string, UserDataRecord>();
				PlayFabStandInServer.userData[loggedInPlayFabId] = stored;
			}
			foreach (KeyValuePair<string, string> pair in request.Data) {
				if (pair.Value == null) {
					stored.Remove(pair.Key);
				} else {
					stored[pair.Key] = new UserDataRecord { Value = pair.Value };
				}
			}
			Succeed(resultCallback, new UpdateUserDataResult());
		}

		private static bool CheckLogin(Action<PlayFabError> errorCallback)
		{
			// With no login this stub reports a 401 NotAuthenticated error to errorCallback a
			// frame later, where the real SDK throws a PlayFabException at the call itself.
			if (loggedInPlayFabId != null) {
				return true;
			}
			Fail(errorCallback, 401, PlayFabErrorCode.NotAuthenticated, "Must be logged in to call this method");
			return false;
		}

		private static void Succeed<T>(Action<T> resultCallback, T result)
		{
			// The answer reaches its callback on the next PlayFabHttp.Update, one frame later,
			// rather than whenever an HTTP reply arrives as in the real SDK.
			PlayFabHttp.Enqueue(() => {
				if (resultCallback != null) {
					resultCallback(result);
				}
			});
		}

		private static void Fail(Action<PlayFabError> errorCallback, int httpCode, PlayFabErrorCode code, string message)
		{
			PlayFabError error = new PlayFabError { HttpCode = httpCode, HttpStatus = httpCode == 401 ? "Unauthorized" : "BadRequest", Error = code, ErrorMessage = message };
			PlayFabHttp.Enqueue(() => {
				if (errorCallback != null) {
					errorCallback(error);
				}
			});
		}
	}
}

// Stand-in for the PlayFab SDK's PlayFab.ClientModels: the request and result types of the client calls this project makes.
using System.Collections.Generic;

namespace PlayFab.ClientModels
{
	public class LoginWithSteamRequest
	{
		public string TitleId;
		public string SteamTicket;
		public bool? CreateAccount;
	}

	/// <summary>
	/// Holds only PlayFabId, where the SDK's LoginResult also has SessionTicket and NewlyCreated.
	/// </summary>
	public class LoginResult
	{
		public string PlayFabId;
	}

	public class GetPhotonAuthenticationTokenRequest
	{
		public string PhotonApplicationId;
	}

	public class GetPhotonAuthenticationTokenResult
	{
		public string PhotonCustomAuthenticationToken;
	}

	public class GetTitleDataRequest
	{
		public List<string> Keys;
	}

	public class GetTitleDataResult
	{
		public Dictionary<string, string> Data;
	}

	public class GetUserDataRequest
	{
		public string PlayFabId;
		public List<string> Keys;
	}

	public class GetUserDataResult
	{
		public Dictionary<string, UserDataRecord> Data;
	}

	public class UserDataRecord
	{
		public string Value;
	}

	public class UpdateUserDataRequest
	{
		public Dictionary<string, string> Data;
	}

	public class UpdateUserDataResult
	{
	}
}

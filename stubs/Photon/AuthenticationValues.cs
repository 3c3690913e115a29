// Stand-in for PUN's AuthenticationValues and CustomAuthenticationType: the sign-in values the client hands to the server on connect.
public enum CustomAuthenticationType : byte
{
	Custom = 0,
	Steam = 1,
	None = byte.MaxValue
}

public class AuthenticationValues
{
	public CustomAuthenticationType AuthType = CustomAuthenticationType.None;
	public string AuthGetParameters = string.Empty;

	public void AddAuthParameter(string key, string value)
	{
		string separator = string.IsNullOrEmpty(AuthGetParameters) ? string.Empty : "&";
		AuthGetParameters = string.Format("{0}{1}{2}={3}", AuthGetParameters, separator, System.Uri.EscapeDataString(key), System.Uri.EscapeDataString(value ?? string.Empty));
	}
}

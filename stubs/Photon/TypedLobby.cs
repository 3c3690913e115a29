// Stand-in for PUN's TypedLobby: names the lobby a room is listed in (this in-process server has one lobby).
public class TypedLobby
{
	public string Name = string.Empty;
}

// Stand-in for PUN's RoomInfo: a room as the lobby lists it (name, player count, limits).
public class RoomInfo
{
	private readonly string name;
	private readonly byte maxPlayers;
	private readonly bool isOpen;
	private readonly bool isVisible;

	public RoomInfo(string roomName, byte roomMaxPlayers, bool open, bool visible)
	{
		name = roomName;
		maxPlayers = roomMaxPlayers;
		isOpen = open;
		isVisible = visible;
	}

	public string Name
	{
		get { return name; }
	}

	/// <summary>
	/// Fixed at 0 in this stub, where PUN's RoomInfo reports the count the server sent.
	/// </summary>
	public virtual int PlayerCount
	{
		get { return 0; }
	}

	public byte MaxPlayers
	{
		get { return maxPlayers; }
	}

	public bool IsOpen
	{
		get { return isOpen; }
	}

	public bool IsVisible
	{
		get { return isVisible; }
	}

	public override string ToString()
	{
		return string.Format("Room: '{0}' {1},{2} {3}/{4} players.", name, isVisible ? "visible" : "hidden", isOpen ? "open" : "closed", PlayerCount, maxPlayers);
	}
}

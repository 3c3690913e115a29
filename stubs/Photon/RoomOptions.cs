// Stand-in for PUN's RoomOptions: the settings of a room being created.
public class RoomOptions
{
	public byte MaxPlayers;
	public bool IsVisible = true;
	public bool IsOpen = true;
}

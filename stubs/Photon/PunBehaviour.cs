// Stand-in for PUN's Photon.PunBehaviour: a Photon.MonoBehaviour whose Photon callbacks (delivered by name as messages) can be overridden.
namespace Photon
{
	public class PunBehaviour : MonoBehaviour
	{
		public virtual void OnConnectedToMaster()
		{
		}

		public virtual void OnReceivedRoomListUpdate()
		{
		}

		public virtual void OnDisconnectedFromPhoton()
		{
		}

		public virtual void OnLobbyStatisticsUpdate()
		{
		}
	}
}

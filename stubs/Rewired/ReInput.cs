// Stand-in for Rewired's ReInput: the entry point to the players. Stand-in extra: lastActiveControllerType, which the host sets when the typed input names a joystick button (default Keyboard).
using System.Collections.Generic;

namespace Rewired
{
	public static class ReInput
	{
		private static readonly PlayerHelper playerHelper = new PlayerHelper();
		private static ControllerType lastActiveType = ControllerType.Keyboard;
		private static readonly Dictionary<ControllerType, Controller> controllersByType = new Dictionary<ControllerType, Controller>();

		public static PlayerHelper players
		{
			get { return playerHelper; }
		}

		public static ControllerType lastActiveControllerType
		{
			get { return lastActiveType; }
			set { lastActiveType = value; }
		}

		internal static Controller lastActiveController
		{
			get
			{
				Controller controller;
				if (!controllersByType.TryGetValue(lastActiveType, out controller))
				{
					controller = new Controller(lastActiveType);
					controllersByType[lastActiveType] = controller;
				}
				return controller;
			}
		}

		public sealed class PlayerHelper
		{
			private readonly Dictionary<int, Player> playersById = new Dictionary<int, Player>();

			public Player GetPlayer(int playerId)
			{
				Player player;
				if (!playersById.TryGetValue(playerId, out player))
				{
					player = new Player();
					playersById[playerId] = player;
				}
				return player;
			}
		}
	}
}

using UIWidgets;
using UnityEngine;
using UnityEngine.UI;

namespace UIWidgetsSamples
{
	/// <summary>
	/// Chat row component: the author's name in the team colour and the message.
	/// </summary>
	public class ChatLineComponent : ListViewItem
	{
		[SerializeField]
		public Text UserName;
		[SerializeField]
		public Text Message;

		public void SetData(ChatLine item)
		{
			UserName.text = item.UserName;
			Message.text = item.Message;
			// Players in neither team, and information lines, are shown in white.
			Color nameColor = Color.white;
			if (item.UserTeam == PunTeams.Team.blue)
			{
				nameColor = GlobalValues.Instance.blueTeamColor;
			}
			else if (item.UserTeam == PunTeams.Team.red)
			{
				nameColor = GlobalValues.Instance.redTeamColor;
			}
			UserName.color = nameColor;
		}
	}
}

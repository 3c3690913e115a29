using System;
using UIWidgets;
using UnityEngine;

namespace UIWidgetsSamples
{
	/// <summary>
	/// One chat row: author, message, its kind and the author's team.
	/// </summary>
	[Serializable]
	public class ChatLine : IItemHeight
	{
		[SerializeField]
		public string UserName;
		[SerializeField]
		public string Message;
		[SerializeField]
		public ChatLineType Type;
		[SerializeField]
		public PunTeams.Team UserTeam;

		/// <summary>
		/// Row height used by the custom height list view.
		/// </summary>
		public float Height {
			get;set;
		}
	}
}

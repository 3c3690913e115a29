/*
 * One score event entry: player name, score text, event kind and team, plus a settable row height
 * for the list.
 */
using System;
using UIWidgets;
using UIWidgets.extensions;
using UnityEngine;

namespace UIWidgetsSamples
{
	[Serializable]
	public class ScoreEventLine : IItemHeight
	{
		[SerializeField]
		public string UserName;
		[SerializeField]
		public string Score;
		[SerializeField]
		public GameController.ScoreEvent Event;
		[SerializeField]
		public PunTeams.Team UserTeam;


		public float Height {
            get;set;
		}
	}
}

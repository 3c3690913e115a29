using System;
using UIWidgets;
using UIWidgets.extensions;
using UnityEngine;

namespace UIWidgetsSamples
{
	[Serializable]
	public class PlayerScoreTabLine : IItemHeight
	{
		[SerializeField]
		public string UserName;


		/// <summary>
		/// Row height used by the custom height list view.
		/// </summary>
		public float Height {
            get;set;
		}
	}
}

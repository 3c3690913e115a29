using System;
using UIWidgets;
using UIWidgets.extensions;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UIWidgetsSamples {

	/// <summary>
	/// Simple implementation of lines in tab.
	/// </summary>
	[Serializable]
	public class PlayerScoreTabLine : IItemHeight {
		/// <summary>
		/// The total score.
		/// </summary>
		[SerializeField]
		public string TotalScore;

		/// <summary>
		/// The name of the user.
		/// </summary>
		[SerializeField]
		public string UserName;

		/// <summary>
		/// The photo score.
		/// </summary>
		[SerializeField]
		public string PhotoScore;

		/// <summary>
		/// The pod score.
		/// </summary>
		[SerializeField]
		public string PodScore;

		/// <summary>
		/// The death counter.
		/// </summary>
		[SerializeField]
		public string DeathCount;

		/// <summary>
		/// The ping.
		/// </summary>
		[SerializeField]
		public string Ping;

		/// <summary>
		/// The team is stored but not shown by SetData.
		/// </summary>
		[SerializeField]
		public PunTeams.Team UserTeam;


		/// <summary>
		/// Only the sign matters: positive means ready, negative means disconnected, zero means
		/// normal.
		/// </summary>
		[SerializeField]
		public int ConnectionState;

		/// <summary>
		/// Gets or sets the height.
		/// </summary>
		/// <value>The height.</value>
		public float Height { get; set; }
	}

	/// <summary>
	/// Player score in tab component.
	/// </summary>
	public class PlayerScoreTabLineComponent : ListViewItem {
		
		/// <summary>
		/// These colours are chosen by ConnectionState in SetData.
		/// </summary>
		public Color normalBackgroundColor;
		public Color readyBackgroundColor;
		public Color disconnectedBackgroundColor;

		/// <summary>
		/// The total score.
		/// </summary>
		[SerializeField]
		public Text TotalScore;

		/// <summary>
		/// The name of the user.
		/// </summary>
		[SerializeField]
		public Text UserName;

		/// <summary>
		/// The photo score.
		/// </summary>
		[SerializeField]
		public Text PhotoScore;

		/// <summary>
		/// The pod score.
		/// </summary>
		[SerializeField]
		public Text PodScore;

		/// <summary>
		/// The amoun of deaths.
		/// </summary>
		[SerializeField]
		public Text DeathCount;

		/// <summary>
		/// The ping.
		/// </summary>
		[SerializeField]
		public Text Ping;

		/// <summary>
		/// Sets the data.
		/// </summary>
		/// <param name="item">Tab data.</param>
		public void SetData(PlayerScoreTabLine item)
		{
			// The stats are copied as they are; formatting has to be done by whoever fills
			// PlayerScoreTabLine.
			TotalScore.text = item.TotalScore;
			UserName.text = item.UserName;
			PhotoScore.text = item.PhotoScore;
			PodScore.text = item.PodScore;
			DeathCount.text = item.DeathCount;
			Ping.text = item.Ping;

			if (item.ConnectionState > 0) {
				// Requires an ImageAdvanced on the same GameObject. Without one, GetComponent
				// returns null and setting the colour throws.
				this.GetComponent<ImageAdvanced> ().color = readyBackgroundColor;
			} else if (item.ConnectionState < 0) {
				this.GetComponent<ImageAdvanced> ().color = disconnectedBackgroundColor;

			} else {
				this.GetComponent<ImageAdvanced> ().color = normalBackgroundColor;
			}
		}
	}
}

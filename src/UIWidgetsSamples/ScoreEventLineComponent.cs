/*
 * Draws one score event row: name and score text, a background tinted by team and faded by row
 * position, and an icon chosen by event kind. SetData runs for each item bound to the row and
 * recomputes every visual it sets.
 */
using System;
using UIWidgets;
using UIWidgets.extensions;
using UnityEngine;
using UnityEngine.UI;

namespace UIWidgetsSamples
{
	/// <summary>
	/// ListView item component.
	/// To connect it with other GameObjects use editor methods, like AddNotifyConnector.
	/// </summary>
	public class ScoreEventLineComponent : ListViewItem
	{
		[SerializeField]
		public Text UserName;
		[SerializeField]
		public Text Message;
		[SerializeField]
		public Image ScoreImage;
		[SerializeField]
		public Image backgroundImage;

		public Sprite cameraIcon;
		public Sprite deathIcon;
		public Sprite podIcon;
		public Sprite playerIcon;
		public Sprite carIcon;
		public Sprite animalIcon;
		public Sprite objectIcon;
		/// <summary>
		/// Holds -1 until the first SetData call records the background's starting alpha. Later
		/// fades then scale from that value instead of compounding.
		/// </summary>
		float initialBackgroudAlpha = -1f;
        public void SetData(ScoreEventLine item)
        {
			UserName.text = item.UserName;
			Message.text = item.Score;
			if (initialBackgroudAlpha == -1f)
			{
				initialBackgroudAlpha = backgroundImage.color.a;
			}
			// Teams other than blue and red keep whatever color the background already has.
			Color tempColor = backgroundImage.color;
			if (item.UserTeam == PunTeams.Team.blue)
			{
				tempColor = GlobalValues.Instance.blueTeamColor;
			}else if (item.UserTeam == PunTeams.Team.red)
			{
				tempColor = GlobalValues.Instance.redTeamColor;
			}
			// Alpha grows with position. With 6 siblings the divisor is 4, so index 0 gets 1/4 of
			// the starting alpha and index 3 or later gets all of it.
			if (this.Index >= 0)
			{
				tempColor.a =initialBackgroudAlpha*Mathf.Min(1f, Mathf.Max(0f, ((float)(this.Index + 1)) / ((float)(transform.parent.childCount - 2))));
			}
			backgroundImage.color = tempColor;
			ScoreImage.color = Color.white;
			Message.color = Color.white;
			UserName.color = Color.white;
			// Event kinds not listed here leave the previous sprite in place.
			switch(item.Event)
			{
				case GameController.ScoreEvent.PHOTO:
					ScoreImage.sprite = cameraIcon;
					break;
				case GameController.ScoreEvent.DEATH:
					ScoreImage.sprite = deathIcon;
					break;
				case GameController.ScoreEvent.POD:
					ScoreImage.sprite = podIcon;
					break;
				case GameController.ScoreEvent.TORNADO_PLAYER:
					ScoreImage.sprite = playerIcon;
					break;
				case GameController.ScoreEvent.TORNADO_CAR:
					ScoreImage.sprite = carIcon;
					break;
				case GameController.ScoreEvent.TORNADO_ANIMAL:
					ScoreImage.sprite = animalIcon;
					break;
				case GameController.ScoreEvent.TORNADO_OBJECT:
					ScoreImage.sprite = objectIcon;
					break;
			}
			Utilites.UpdateLayout(this.GetComponent<LayoutGroup>());
		}
	}
}

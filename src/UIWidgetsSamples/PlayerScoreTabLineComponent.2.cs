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
	public class PlayerScoreTabLineComponent : ListViewItem
	{
		[SerializeField]
		public Text UserName;


	/// <summary>
	/// Copies only the user name; other line data is not shown.
	/// </summary>
	public void SetData(PlayerScoreTabLine item)
	{
		UserName.text = item.UserName;
	}
	}
}

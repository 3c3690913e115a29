using UIWidgets;

namespace UIWidgetsSamples
{
	/// <summary>
	/// Chat list: every line added to DataSource becomes one ChatLineComponent row.
	/// </summary>
	public class ChatWindow : ListViewCustomHeight<ChatLineComponent, ChatLine>
	{
		protected override void SetData(ChatLineComponent component, ChatLine item)
		{
			component.SetData(item);
		}
	}
}

// Stand-in for UIWidgets' ListViewCustomHeight: a list view whose items carry their own row height (IItemHeight); rows are not laid out here, so it works as ListViewCustom.
namespace UIWidgets
{
	public class ListViewCustomHeight<TComponent, TItem> : ListViewCustom<TComponent, TItem>
		where TComponent : ListViewItem
		where TItem : IItemHeight
	{
	}
}

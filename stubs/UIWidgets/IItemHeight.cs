// Stand-in for UIWidgets' IItemHeight: an item of a list view whose rows have their own heights.
namespace UIWidgets
{
	public interface IItemHeight
	{
		float Height { get; set; }
	}
}

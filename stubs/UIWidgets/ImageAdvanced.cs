// Stand-in for UIWidgets' ImageAdvanced: an Image kind used as a row background.
namespace UIWidgets
{
	public class ImageAdvanced : UnityEngine.UI.Image
	{
	}
}

// Stand-in for Unity's FontStyle: the style of a text's font.
namespace UnityEngine
{
	public enum FontStyle
	{
		Normal,
		Bold,
		Italic,
		BoldAndItalic
	}
}

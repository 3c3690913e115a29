// Stand-in for the namespace UIWidgets.extensions: src imports it but calls nothing from it, and a namespace exists only through a type.
namespace UIWidgets.extensions
{
	internal static class ExtensionsNamespace
	{
	}
}

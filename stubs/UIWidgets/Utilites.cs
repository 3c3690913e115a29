// Stand-in for UIWidgets' Utilites: UpdateLayout rebuilds a layout group at once; no layout is computed here, so there is nothing to rebuild.
using UnityEngine.UI;

namespace UIWidgets
{
	public static class Utilites
	{
		public static void UpdateLayout(LayoutGroup layout)
		{
		}
	}
}

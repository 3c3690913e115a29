// Stand-in for UIWidgets' ToObservableList extension: copies a sequence into a new ObservableList.
using System.Collections.Generic;

namespace UIWidgets
{
	public static class ObservableListExtensions
	{
		public static ObservableList<T> ToObservableList<T>(this IEnumerable<T> source, bool observeItems = true)
		{
			return new ObservableList<T>(source, observeItems);
		}
	}
}

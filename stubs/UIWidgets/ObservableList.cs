// Stand-in for UIWidgets' ObservableList: a list that raises OnChange after every change (once for a BeginUpdate/EndUpdate group) and, with a Comparison set, keeps itself sorted. Items themselves are not watched.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UIWidgets
{
	public class ObservableList<T> : IList<T>
	{
		readonly List<T> items;
		Comparison<T> comparison;
		int updateDepth;
		bool changed;

		public event Action OnChange;

		public ObservableList() : this(true)
		{
		}

		public ObservableList(bool observeItems)
		{
			items = new List<T>();
		}

		public ObservableList(IEnumerable<T> collection, bool observeItems = true)
		{
			items = new List<T>(collection);
		}

		public Comparison<T> Comparison
		{
			get { return comparison; }
			set
			{
				comparison = value;
				if (comparison != null)
				{
					Changed();
				}
			}
		}

		public int Count
		{
			get { return items.Count; }
		}

		public bool IsReadOnly
		{
			get { return false; }
		}

		public T this[int index]
		{
			get { return items[index]; }
			set
			{
				items[index] = value;
				Changed();
			}
		}

		public void BeginUpdate()
		{
			updateDepth++;
		}

		public void EndUpdate()
		{
			if (updateDepth > 0)
			{
				updateDepth--;
			}
			if (updateDepth == 0 && changed)
			{
				Changed();
			}
		}

		void Changed()
		{
			if (updateDepth > 0)
			{
				changed = true;
				return;
			}
			changed = false;
			if (comparison != null)
			{
				items.Sort(comparison);
			}
			if (OnChange != null)
			{
				OnChange();
			}
		}

		public void Add(T item)
		{
			items.Add(item);
			Changed();
		}

		public void AddRange(IEnumerable<T> collection)
		{
			items.AddRange(collection);
			Changed();
		}

		public void Insert(int index, T item)
		{
			items.Insert(index, item);
			Changed();
		}

		public bool Remove(T item)
		{
			bool removed = items.Remove(item);
			if (removed)
			{
				Changed();
			}
			return removed;
		}

		public void RemoveAt(int index)
		{
			items.RemoveAt(index);
			Changed();
		}

		public void Clear()
		{
			items.Clear();
			Changed();
		}

		public bool Contains(T item)
		{
			return items.Contains(item);
		}

		public int IndexOf(T item)
		{
			return items.IndexOf(item);
		}

		public void CopyTo(T[] array, int arrayIndex)
		{
			items.CopyTo(array, arrayIndex);
		}

		public IEnumerator<T> GetEnumerator()
		{
			return items.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return items.GetEnumerator();
		}
	}
}

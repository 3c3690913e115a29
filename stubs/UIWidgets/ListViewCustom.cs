// Stand-in for UIWidgets' ListViewCustom: a list view over DataSource. Whenever the data changes it shows one component per item (copies of DefaultItem under Container, reused when the list shrinks and grows again), fills each through SetData and colours it; it keeps a single selection.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UIWidgets
{
	public class ListViewCustom<TComponent, TItem> : ListViewBase where TComponent : ListViewItem
	{
		public TComponent DefaultItem;

		[SerializeField]
		ScrollRect scrollRect;

		[SerializeField]
		protected List<TItem> customItems = new List<TItem>();

		protected ObservableList<TItem> dataSource;

		public Color DefaultColor = Color.black;
		public Color DefaultBackgroundColor = Color.white;
		public Color HighlightedColor = Color.black;
		public Color HighlightedBackgroundColor = new Color(0.85f, 0.92f, 1f, 1f);
		public Color SelectedColor = Color.black;
		public Color SelectedBackgroundColor = new Color(0.55f, 0.75f, 1f, 1f);
		public float FadeDuration = 0f;

		readonly List<TComponent> components = new List<TComponent>();
		readonly List<TComponent> componentsCache = new List<TComponent>();
		int selectedIndex = -1;
		bool isListViewCustomStarted;

		public ScrollRect ScrollRect
		{
			get { return scrollRect; }
			set { scrollRect = value; }
		}

		public ObservableList<TItem> DataSource
		{
			get
			{
				if (dataSource == null)
				{
					dataSource = new ObservableList<TItem>(customItems);
					dataSource.OnChange += UpdateView;
				}
				return dataSource;
			}
			set
			{
				if (dataSource != null)
				{
					dataSource.OnChange -= UpdateView;
				}
				dataSource = value;
				if (dataSource != null)
				{
					dataSource.OnChange += UpdateView;
				}
				UpdateView();
			}
		}

		public int SelectedIndex
		{
			get { return selectedIndex; }
			set
			{
				if (value == -1)
				{
					Deselect();
				}
				else
				{
					Select(value);
				}
			}
		}

		protected virtual void Awake()
		{
			Start();
		}

		public virtual void Start()
		{
			if (isListViewCustomStarted)
			{
				return;
			}
			isListViewCustomStarted = true;
			if (Container == null && DefaultItem != null)
			{
				Container = DefaultItem.transform.parent;
			}
			if (DefaultItem != null)
			{
				DefaultItem.gameObject.SetActive(false);
			}
			UpdateView();
		}

		public virtual void OnEnable()
		{
		}

		public virtual bool IsValid(int index)
		{
			return dataSource != null && index >= 0 && index < dataSource.Count;
		}

		public void Select(int index)
		{
			if (index == selectedIndex || !IsValid(index))
			{
				return;
			}
			Deselect();
			selectedIndex = index;
			TComponent component = GetItemComponent(index);
			if (component != null)
			{
				SelectColoring(component);
			}
			OnSelect.Invoke(index, component);
			OnSelectObject.Invoke(index);
		}

		void Deselect()
		{
			int previous = selectedIndex;
			selectedIndex = -1;
			TComponent component = GetItemComponent(previous);
			if (component != null)
			{
				DefaultColoring(component);
			}
		}

		public void SelectComponentByIndex(int index)
		{
			TComponent component = GetItemComponent(index);
			if (component == null)
			{
				return;
			}
			if (EventSystem.current != null)
			{
				EventSystem.current.SetSelectedGameObject(component.gameObject);
			}
			Select(index);
		}

		public int GetNearestIndex(PointerEventData eventData)
		{
			int nearest = -1;
			float nearestDistance = float.MaxValue;
			foreach (TComponent component in components)
			{
				float distance = ((Vector2)component.transform.position - eventData.position).sqrMagnitude;
				if (distance < nearestDistance)
				{
					nearestDistance = distance;
					nearest = component.Index;
				}
			}
			return nearest;
		}

		public void ForEachComponent(Action<TComponent> func)
		{
			foreach (TComponent component in components.ToArray())
			{
				func(component);
			}
		}

		public void Resize()
		{
			UpdateView();
		}

		public void UpdateItems()
		{
			UpdateView();
		}

		protected virtual void SetData(TComponent component, TItem item)
		{
		}

		/// <summary>
		/// The three colouring methods have empty bodies here, so the colour fields and
		/// FadeDuration change nothing unless a subclass overrides them; UIWidgets' own list views
		/// tint their rows with these colours.
		/// </summary>
		protected virtual void HighlightColoring(TComponent component)
		{
		}

		protected virtual void SelectColoring(TComponent component)
		{
		}

		protected virtual void DefaultColoring(TComponent component)
		{
		}

		protected virtual void OnItemMove(AxisEventData eventData, ListViewItem item)
		{
			switch (eventData.moveDir)
			{
				case MoveDirection.Left:
				case MoveDirection.Up:
					if (IsValid(item.Index - 1))
					{
						SelectComponentByIndex(item.Index - 1);
					}
					break;
				case MoveDirection.Right:
				case MoveDirection.Down:
					if (IsValid(item.Index + 1))
					{
						SelectComponentByIndex(item.Index + 1);
					}
					break;
			}
		}

		internal override void ItemClicked(ListViewItem item)
		{
			Select(item.Index);
		}

		internal override void ItemMoved(AxisEventData eventData, ListViewItem item)
		{
			OnItemMove(eventData, item);
		}

		TComponent GetItemComponent(int index)
		{
			return index >= 0 && index < components.Count ? components[index] : null;
		}

		TComponent CreateComponent()
		{
			TComponent component;
			if (componentsCache.Count > 0)
			{
				component = componentsCache[componentsCache.Count - 1];
				componentsCache.RemoveAt(componentsCache.Count - 1);
			}
			else
			{
				GameObject copy = Instantiate(DefaultItem.gameObject);
				copy.transform.SetParent(Container, false);
				component = copy.GetComponent<TComponent>();
				component.Owner = this;
			}
			component.transform.SetAsLastSibling();
			component.gameObject.SetActive(true);
			return component;
		}

		void UpdateView()
		{
			if (!isListViewCustomStarted)
			{
				return;
			}
			ObservableList<TItem> items = DataSource;
			int count = items.Count;
			while (components.Count < count)
			{
				components.Add(CreateComponent());
			}
			while (components.Count > count)
			{
				TComponent last = components[components.Count - 1];
				components.RemoveAt(components.Count - 1);
				last.gameObject.SetActive(false);
				componentsCache.Add(last);
			}
			if (selectedIndex >= count)
			{
				selectedIndex = -1;
			}
			for (int i = 0; i < count; i++)
			{
				TComponent component = components[i];
				component.Index = i;
				SetData(component, items[i]);
				if (i == selectedIndex)
				{
					SelectColoring(component);
				}
				else
				{
					DefaultColoring(component);
				}
			}
		}
	}
}

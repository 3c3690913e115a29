/*
 * Mission picker built on the UIWidgets TileView. Each tile is filled through
 * MissionsTileComponentItem.SetData and recoloured through its Coloring method. Each selection
 * index is forwarded to missionsMenu.selectMission. Keyboard or gamepad moves go only left or
 * right, by ItemsPerBlock positions, and only onto available missions. Half a second after start
 * it selects the saved mission index.
 */
using UIWidgets;
using UnityEngine;
using UnityEngine.EventSystems;

namespace UIWidgetsSamples
{
    public class MissionsTileView : TileView<MissionsTileComponentItem, MissionsTileItem> {
        private bool isStartedTileViewSample;
        public MissionsMenu missionsMenu;

        protected override void Awake()
        {
            OnSelect.AddListener(ItemSelected);
            Start();
        }

        protected override void OnItemMove(AxisEventData eventData, ListViewItem item)
        {
            // Left and right step by ItemsPerBlock. For example, with 3 per block, Right from
            // index 1 tries index 4. If IsValid rejects the target, the selection stays. Up and
            // Down do nothing.
            var selfIndex = item.Index % ItemsPerBlock();
            
            switch (eventData.moveDir)
            {
                case MoveDirection.Left:
                    int prevIndex = item.Index - ItemsPerBlock();
                    if (IsValid(prevIndex))
                    {
                        SelectComponentByIndex(prevIndex);
                    }
                    break;
                case MoveDirection.Right:
                    int nextIndex = item.Index + ItemsPerBlock();
                    if (IsValid(nextIndex))
                    {
                        SelectComponentByIndex(nextIndex);
                    }
                    break;
                case MoveDirection.Up:
                    break;
                case MoveDirection.Down:
                    break;
            }
        }

        /// <summary>
        /// Forwards every selection to missionsMenu, even when component is null.
        /// </summary>
        private void ItemSelected(int index, ListViewItem component)
        {
            if (component != null)
            {
            }
            missionsMenu.selectMission(index);
        }

        /// <summary>
        /// Start this instance.
        /// </summary>
        public override void Start()
        {
            if (isStartedTileViewSample)
                return;
            isStartedTileViewSample = true;
            base.Start();
            Invoke("selectLastMission", 0.5f);
        }
        
        private void selectLastMission()
        {
            // The saved index defaults to 0 and is capped at the last item. With 5 missions and a
            // saved 9, index 4 is selected.
            Select(Mathf.Min(customItems.Count - 1, PlayerPrefs.GetInt(PlayerPrefsManager.AVAILABLE_MISSION_INDEX, 0)));
        }

        /// <summary>
        /// Checks is item with specifeid index can be highlighted and interactive.
        /// </summary>
        /// <returns>true if index is valid; otherwise, false.</returns>
        /// <param name="index">Index.</param>
        public override bool IsValid(int index)
        {
            // The range test comes first so that dataSource[index] cannot throw. Locked missions
            // then fail before base.IsValid, so they can never be highlighted or selected.
            if (index < 0 || index >= dataSource.Count)
                return false;
            if (!dataSource[index].isAvailable)
                return false;
            return base.IsValid(index);
        }

        /// <summary>
        /// Sets the data.
        /// </summary>
        /// <param name="component">Component.</param>
        /// <param name="item">Item.</param>
        protected override void SetData(MissionsTileComponentItem component, MissionsTileItem item)
        {
            component.SetData(item);
        }

        /// <summary>
        /// Highlights the item.
        /// </summary>
        /// <param name="component">Component.</param>
        protected override void HighlightColoring(MissionsTileComponentItem component)
        {
            component.Coloring(HighlightedColor, HighlightedBackgroundColor, FadeDuration);
        }

        /// <summary>
        /// Select the specified item.
        /// </summary>
        /// <param name="component">Component.</param>
        protected override void SelectColoring(MissionsTileComponentItem component)
        {
            component.Coloring(SelectedColor, SelectedBackgroundColor, FadeDuration);
        }

        /// <summary>
        /// Deselect with fade animation.
        /// </summary>
        /// <param name="component">Component.</param>
        protected override void DefaultColoring(MissionsTileComponentItem component)
        {
            component.Coloring(DefaultColor, DefaultBackgroundColor, FadeDuration);
        }
    }
}

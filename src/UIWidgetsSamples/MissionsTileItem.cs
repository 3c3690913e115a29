using System;
using UIWidgets;
using UnityEngine;
using UnityEngine.UI;

namespace UIWidgetsSamples
{
    /// <summary>
    /// Tile component for one mission; shows its number and a lock overlay that is visible whenever
    /// the mission is not available.
    /// </summary>
    public class MissionsTileComponentItem : ListViewItem
    {
        [SerializeField]
        public UnityEngine.UI.Image lockImage;
        
        [SerializeField]
        public UnityEngine.UI.Text MissionIndex;

        public MissionsTileView Tiles;

        public MissionsTileItem Item;
        /// <summary>
        /// Determines whether item colors is overrided.
        /// </summary>
        protected bool IsColorSetted;


        /// <summary>
        /// Duplicate this item.
        /// </summary>
        public void Duplicate()
        {
            // Adds the same item reference again, so both tiles share one data object.
            Tiles.DataSource.Add(Item);
        }

        /// <summary>
        /// Remove this instance.
        /// </summary>
        public void Remove()
        {
            // Index is the tile's position in the data source, so it must be current when this
            // runs.
            Tiles.DataSource.RemoveAt(Index);
        }

        /// <summary>
        /// Sets the data.
        /// </summary>
        /// <param name="item">Item.</param>
        public void SetData(MissionsTileItem item)
        {
            Item = item;
            
            // A null item leaves the tile blank and locked rather than showing stale data.
            if(Item == null)
            {
                if(MissionIndex != null)
                {
                    MissionIndex.text = string.Empty;
                }
                
                if(lockImage != null)
                {
                    lockImage.gameObject.SetActive(true);
                }
                
                return;
            }

            if(MissionIndex != null)
            {
                MissionIndex.text = Item.missionIndex.ToString();
            }
            
            if(lockImage != null)
            {
                // The lock is shown exactly when isAvailable is false.
                if (Item.isAvailable)
                {
                    lockImage.gameObject.SetActive(false);
                }
                else
                {
                    lockImage.gameObject.SetActive(true);
                }
            }
        }

        /// <summary>
        /// Coloring item with specified colors.
        /// </summary>
        /// <param name="primary">Color for primary components.</param>
        /// <param name="background">Color for background component.</param>
        /// <param name="fadeDuration">Fade duration time.</param>
        public virtual void Coloring(Color primary, Color background, float fadeDuration)
        {
            // On the first coloring the text starts from white so the cross-fade tints from a
            // known base.
            if (!IsColorSetted)
            {
                MissionIndex.color = Color.white;
            }
            
            // The first coloring is applied instantly with zero duration; later ones fade over
            // fadeDuration.
            MissionIndex.CrossFadeColor(primary, IsColorSetted ? fadeDuration : 0f, true, true);
            Background.CrossFadeColor(background, IsColorSetted ? fadeDuration : 0f, true, true);

            // Marks that colors have been applied once, so every later call fades.
            IsColorSetted = true;
        }
    }
    
    /// <summary>
    /// Accepts mission items dropped onto the tile view and inserts them at the pointer position.
    /// </summary>
    [RequireComponent(typeof(MissionsTileView))]
    public class MissionsTileDropSupport : MonoBehaviour, IDropSupport<MissionsTileItem>
    {
        private MissionsTileView tileView;

        /// <summary>
        /// Gets the component.
        /// </summary>
        /// <value>The component.</value>
        public MissionsTileView TileView
        {
            get
            {
                // Looks up the view lazily once; RequireComponent keeps it present on the same
                // object.
                if (tileView == null)
                {
                    tileView = GetComponent<MissionsTileView>();
                }
                
                return tileView;
            }
        }

        [SerializeField]
        protected ListViewDropIndicator DropIndicator;
        
        /// <summary>
        /// Determines whether this instance can receive drop the specified data and eventData.
        /// </summary>
        /// <returns><c>true</c>, if receive drop can be received, <c>false</c> otherwise.</returns>
        /// <param name="data">Data.</param>
        /// <param name="eventData">Event data.</param>
        public bool CanReceiveDrop(MissionsTileItem data, UnityEngine.EventSystems.PointerEventData eventData)
        {
            // Always accepts the drop and only moves the indicator to the nearest slot.
            var index = TileView.GetNearestIndex(eventData);

            ShowDropIndicator(index);

            return true;
        }

        /// <summary>
        /// Drop the specified data and eventData.
        /// </summary>
        /// <param name="data">Data.</param>
        /// <param name="eventData">Event data.</param>
        public void Drop(MissionsTileItem data, UnityEngine.EventSystems.PointerEventData eventData)
        {
            var index = TileView.GetNearestIndex(eventData);
            DropItem(data, index);

            // The indicator is hidden after the item is placed, and also when the drop is
            // canceled.
            HideDropIndicator();
        }

        /// <summary>
        /// Called when drop is canceled.
        /// </summary>
        /// <param name="data">Data.</param>
        /// <param name="eventData">Event data.</param>
        public void DropCanceled(MissionsTileItem data, UnityEngine.EventSystems.PointerEventData eventData)
        {
            HideDropIndicator();
        }
        
        private void ShowDropIndicator(int index)
        {
            if (DropIndicator != null)
            {
                DropIndicator.Show(index, TileView);
            }
        }
        
        private void HideDropIndicator()
        {
            if (DropIndicator != null)
            {
                DropIndicator.Hide();
            }
        }
        
        private void DropItem(MissionsTileItem item, int index)
        {
            // A nearest index of -1 means no slot was found, so the item is appended at the end.
            if (index == -1)
            {
                TileView.DataSource.Add(item);
            }
            else
            {
                TileView.DataSource.Insert(index, item);
            }
        }
    }

    /// <summary>
    /// Mission tile data.
    /// </summary>
    [Serializable]
    public class MissionsTileItem
    {
        /// <summary>
        /// Only available missions can be highlighted or reached by keyboard moves.
        /// </summary>
        [SerializeField]
        public bool isAvailable;
        
        [SerializeField]
        public int missionIndex;
    }
}

/*
 * One tile of the image gallery. It shows an ImageGalleryItem's icon, name and localized score,
 * and cross-fades its text and background colors when the tile view asks. Duplicate and Remove
 * edit the owning Tiles.DataSource directly, so Tiles must be assigned.
 */
using SmartLocalization;
using System;
using UIWidgets;
using UnityEngine;
using UnityEngine.UI;

namespace UIWidgetsSamples
{
    public class ImageGalleryComponentItem : ListViewItem
    {
        [SerializeField]
        public Image Icon;
        [SerializeField]
        public Text Name;
        [SerializeField]
        public Text Score;
        public ImageGalleryTiles Tiles;
        /// <summary>
        /// The data last passed to SetData. The tile view's image loader reads it back to load the
        /// sprite.
        /// </summary>
        public ImageGalleryItem Item;

        public bool SetNativeSize = true;

        /// <summary>
        /// False until the first Coloring call; that first call applies colors at once instead of
        /// fading.
        /// </summary>
        protected bool IsColorSetted = false;

        public void Duplicate()
        {
            // Item is a class, so the same instance is appended to the end of the list, not a
            // copy.
            Tiles.DataSource.Add(Item);
        }

        public void Remove()
        {
            // Index is this tile's position in the data source, as kept by ListViewItem.
            Tiles.DataSource.RemoveAt(Index);
        }
        /// <summary>
        /// Sets the data.
        /// </summary>
        /// <param name="item">Item.</param>
        public void SetData(ImageGalleryItem item)
        {
            Item = item;

            // A null item clears every assigned field instead of leaving the old content showing.
            if (Item == null)
            {
                if (Icon != null)
                {
                    Icon.sprite = null;
                }

                if (Name != null)
                {
                    Name.text = string.Empty;
                }

                if (Score != null)
                {
                    Score.text = string.Empty;
                }
            }
            else
            {
                if (Icon != null)
                {
                    Icon.sprite = Item.Icon;
                }

                if (Name != null)
                {
                    Name.text = Item.Name;
                }

                if (Score != null)
                {
                    Score.text = String.Format(LanguageManager.Instance.GetTextValue("UI.Menu.ImageGallery.Score"), Item.Score);
                }
            }

            if (Icon != null)
            {
                if (SetNativeSize)
                {
                    Icon.SetNativeSize();
                }
                // With no sprite the Image is made clear, so it does not draw a blank white box.
                Icon.color = Icon.sprite == null ? Color.clear : Color.white;
            }
        }

        /// <summary>
        /// Coloring the specified component.
        /// </summary>
        /// <param name="primary">Primary color.</param>
        /// <param name="background">Background color.</param>
        /// <param name="fadeDuration">Fade duration.</param>
        public virtual void Coloring(Color primary, Color background, float fadeDuration)
        {
            // CrossFadeColor tints on top of the graphic's own color, so the colors are first
            // reset to white; the target color then shows exactly as given.
            if (!IsColorSetted)
            {
                Name.color = Color.white;
                Score.color = Color.white;
                Background.color = Color.white;
            }
            Name.CrossFadeColor(primary, IsColorSetted ? fadeDuration : 0f, true, true);
            Score.CrossFadeColor(primary, IsColorSetted ? fadeDuration : 0f, true, true);
            Background.CrossFadeColor(background, IsColorSetted ? fadeDuration : 0f, true, true);
            IsColorSetted = true;
        }
    }
}

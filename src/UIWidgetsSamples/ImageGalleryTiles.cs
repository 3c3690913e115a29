/*
 * A tile view of gallery entries, filled from imageGallery.getItems(). SetData queues tiles whose
 * item has no sprite. A coroutine started in OnEnable then loads those sprites from FilePath one
 * at a time, 0.1 s apart, and checks the queue again every 0.5 s. Selections are passed on to
 * imageGallery and then cleared.
 */
using System.Collections;
using System.Collections.Generic;
using UIWidgets;
using UnityEngine;

namespace UIWidgetsSamples
{
    public class ImageGalleryTiles : TileView<ImageGalleryComponentItem, ImageGalleryItem>
    {
        public ImageGallery imageGallery;

        private bool isStartedTileViewSample;

        private List<ImageGalleryComponentItem> loadImageComponentList = new List<ImageGalleryComponentItem>();

        protected override void Awake()
        {
            // Start is called here and again by Unity. The isStartedTileViewSample guard lets the
            // base setup run only once, while customItems is refreshed on each call.
            Start();
            // OnSelect alone: the view raises OnSelectObject for the same selection as well.
            OnSelect.AddListener(ItemSelected);
        }

        private void ItemSelected(int index, ListViewItem component)
        {
            if (component != null)
            {
                imageGallery.ItemSelected(index);
            }
            // The view's selection is cleared after every pick, so no tile stays marked as
            // selected.
            SelectedIndex = -1;
        }

        private void ItemSelected(int index)
        {
            imageGallery.ItemSelected(index);
            SelectedIndex = -1;
        }

        public override void Start()
        {
            customItems = imageGallery.getItems();

            if (isStartedTileViewSample)
            {
                return;
            }
            isStartedTileViewSample = true;

            base.Start();
        }

        public override void OnEnable()
        {
            base.OnEnable();
            StartCoroutine(LoadItemsImages());
        }

        protected override void SetData(ImageGalleryComponentItem component, ImageGalleryItem item)
        {
            component.SetData(item);

            if (item.Icon != null)
            {
                component.Icon.sprite = item.Icon;
            }
            else
            {
                // Tiles queued here are filled in later by LoadItemsImages.
                loadImageComponentList.Add(component);
            }
        }

        private IEnumerator LoadItemsImages()
        {
            while (true)
            {
                // Each step takes the head of the queue and removes it while i grows. With 4
                // queued, i reaches 2 just as Count falls to 2, so two tiles load in this pass and
                // the rest wait for the next one.
                for (int i = 0; i < loadImageComponentList.Count; i++)
                {
                    ImageGalleryItem item = loadImageComponentList[0].Item;
                    // The item is the same instance held in the data source, so the loaded sprite
                    // stays with it, and later SetData calls take the non-null Icon branch.
                    item.Icon = imageGallery.loadNewSprite(item.FilePath, 0.05f);
                    loadImageComponentList[0].SetData(item);
                    loadImageComponentList.RemoveAt(0);

                    yield return new WaitForSeconds(0.1f);
                }

                yield return new WaitForSeconds(0.5f);
            }
        }

        protected override void HighlightColoring(ImageGalleryComponentItem component)
        {
            // Each coloring override sends the view's color pair and fade time to the tile's
            // Coloring.
            component.Coloring(HighlightedColor, HighlightedBackgroundColor, FadeDuration);
        }

        protected override void SelectColoring(ImageGalleryComponentItem component)
        {
            component.Coloring(SelectedColor, SelectedBackgroundColor, FadeDuration);
        }

        protected override void DefaultColoring(ImageGalleryComponentItem component)
        {
            component.Coloring(DefaultColor, DefaultBackgroundColor, FadeDuration);
        }
    }
}

/*
 * Keeps all gallery tiles the same size: when one tile finishes a user resize, every other tile
 * gets its width and height and Tiles.Resize lays the view out again.
 */
using UIWidgets;
using UnityEngine;

namespace UIWidgetsSamples
{
    [RequireComponent(typeof(ImageGalleryComponentItem))]
    [RequireComponent(typeof(Resizable))]
    public class ImageGalleryTilesResizer : MonoBehaviour
    {
        [SerializeField]
        ImageGalleryTiles Tiles;

        private void Start()
        {
            GetComponent<Resizable>().OnEndResize.AddListener(OnResize);
        }

        private void OnResize(Resizable item)
        {
            // The size is read after resizing ends; the resized tile is skipped because it already
            // has that size.
            var size = ((RectTransform)item.transform).rect.size;
            Tiles.ForEachComponent(x =>
            {
                if (x.gameObject == item.gameObject)
                {
                    return;
                }
                RectTransform rt = (RectTransform)x.transform;
                rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, size.x);
                rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, size.y);
            });

            Tiles.Resize();
        }
    }
}

/*
 * When one tile's Resizable finishes a resize, copies that tile's width and height to every other
 * tile in Tiles. It then calls Tiles.Resize so the layout follows.
 */
using UIWidgets;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UIWidgetsSamples
{
    [RequireComponent(typeof(MissionsTileComponentItem))]
    [RequireComponent(typeof(Resizable))]
    public class MissionsTilesResizer : MonoBehaviour
    {
        [SerializeField]
        MissionsTileView Tiles;


        void Start()
        {
            GetComponent<Resizable>().OnEndResize.AddListener(OnResize);
        }

        void OnResize(Resizable item)
        {
            var size = (item.transform as RectTransform).rect.size;
            Tiles.ForEachComponent(x =>
            {
                // The resized tile already has the new size, so it is skipped.
                if (x.gameObject == item.gameObject)
                {
                    return;
                }

                var rt = x.transform as RectTransform;
                rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, size.x);
                rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, size.y);
            });

            Tiles.Resize();
        }
    }
}

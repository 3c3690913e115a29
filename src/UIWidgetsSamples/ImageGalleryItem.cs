/*
 * Serializable data for one gallery entry. FilePath is used to load the sprite later when Icon is
 * empty.
 */
using UnityEngine;

namespace UIWidgetsSamples
{
    [System.Serializable]
    public class ImageGalleryItem
    {
        [SerializeField]
        public Sprite Icon;
        [SerializeField]
        public string Name;
        [SerializeField]
        public int Score;
        [SerializeField]
        public string FilePath;
    }
}

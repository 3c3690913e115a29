/*
 * Shows snapshot image files from the snapshot folder as tiles. A tile can be opened full screen,
 * then revealed in a file browser, sent to the Steam screenshot library or deleted. Files can also
 * be deleted in bulk by age or by score. getItems builds the tile items by reading a date and a
 * score out of each file name. The order dropdown puts a comparison on the tile data source, and
 * that comparison must be set again whenever the data source is replaced. The opened tile's index
 * is kept in selectedImageIndex and read by the save, share and delete actions, so these act on
 * whatever index ItemSelected last stored.
 */
using UnityEngine;
using System.Collections.Generic;
using UIWidgets;
using System.Linq;
using UnityEngine.UI;
using SmartLocalization;
using UnityEngine.EventSystems;
using System.IO;
using Steamworks;

namespace UIWidgetsSamples
{
    public class ImageGallery : MonoBehaviour
    {
        public ImageGalleryTiles imageGalleryTiles;
        public GameObject selectedObject;
        public GameObject tileViewUICanvas;
        public GameObject deleteDialogUICanvas;
        public GameObject deleteDialogButton;
        public GameObject deleteAllDialogUICanvas;
        public GameObject deleteAllDialogButton;
        public GameObject fullScreenImageUICanvas;
        public GameObject fullScreenSelectedObject;
        public GameObject[] fullScreenButtons;
        public Image fullScreenImage;
		public Text fullScreenName;
		public Text fullScreenScore;
        public Dropdown orderByDropdown;
        public Dropdown deleteAllDropdown;

        /// <summary>
        /// −1 while no image is open. It is set by ItemSelected and cleared by closeFullScreen.
        /// </summary>
        private int selectedImageIndex = -1;
        /// <summary>
        /// The default order matches option 0 of the order dropdown: newest first. The file names
        /// hold the date in sortable form (the shown name does not).
        /// </summary>
        private System.Comparison<ImageGalleryItem> itemsComparison = delegate(ImageGalleryItem x, ImageGalleryItem y)
        {
            return y.FilePath.CompareTo(x.FilePath);
        };

        /// <summary>
        /// Reads the name, score and path from DataSource at the given index. It loads the file as
        /// a new sprite at scale 1, so the size is unchanged.
        /// </summary>
        public void ItemSelected(int index)
        {
            selectedImageIndex = index;
            tileViewUICanvas.SetActive(false);
            fullScreenImageUICanvas.SetActive(true);
            fullScreenName.text = imageGalleryTiles.DataSource[index].Name;
			fullScreenScore.text = string.Format(LanguageManager.Instance.GetTextValue("UI.Menu.ImageGallery.Score"), imageGalleryTiles.DataSource[index].Score); 
            fullScreenImage.sprite = loadNewSprite(imageGalleryTiles.DataSource[index].FilePath, 1f);
            // The four camera image effects stay off while the full screen image is shown, and
            // closeFullScreen turns them back on.
            Camera.main.GetComponent<UnityStandardAssets.ImageEffects.ContrastStretch>().enabled = false;
            Camera.main.GetComponent<UnityStandardAssets.ImageEffects.ColorCorrectionCurves>().enabled = false;
            Camera.main.GetComponent<UnityStandardAssets.ImageEffects.BloomOptimized>().enabled = false;
            Camera.main.GetComponent<UnityStandardAssets.ImageEffects.Tonemapping>().enabled = false; 
            MainUIMenu.selectUIObject(fullScreenSelectedObject);
        }

        public void closeFullScreen()
        {
            selectedImageIndex = -1;
            fullScreenImageUICanvas.SetActive(false);
            // Each open loads its own texture and sprite, so the one shown is released here.
            Destroy(fullScreenImage.sprite.texture);
            Destroy(fullScreenImage.sprite);
            tileViewUICanvas.SetActive(true);
            Camera.main.GetComponent<UnityStandardAssets.ImageEffects.ContrastStretch>().enabled = true;
            Camera.main.GetComponent<UnityStandardAssets.ImageEffects.ColorCorrectionCurves>().enabled = true;
            Camera.main.GetComponent<UnityStandardAssets.ImageEffects.BloomOptimized>().enabled = true;
            Camera.main.GetComponent<UnityStandardAssets.ImageEffects.Tonemapping>().enabled = true;
            // Reuses OnEnable to hide every dialog, show the tile view again and reselect the
            // default object.
            OnEnable();
        }

        /// <summary>
        /// True only when the tile view itself holds the selection.
        /// </summary>
        public bool cancelInput()
        {
            if (EventSystem.current.currentSelectedGameObject == imageGalleryTiles.gameObject)
            {
                return true;
            }
            return false;
        }

        public void saveImageDialog()
        {
            OpenInFileBrowser.Open(imageGalleryTiles.DataSource[selectedImageIndex].FilePath);
        }

        /// <summary>
        /// Registers the ready callback on each share, then adds the file to the Steam screenshot
        /// library. The loaded sprite's texture gives the width and height.
        /// </summary>
        public void shareImageDialog()
        {
            Callback<ScreenshotReady_t>.Create(OnScreenshotReadyResult);
            ScreenshotHandle handle = SteamScreenshots.AddScreenshotToLibrary(imageGalleryTiles.DataSource[selectedImageIndex].FilePath, string.Empty, fullScreenImage.sprite.texture.width, fullScreenImage.sprite.texture.height);
            print(string.Concat(new object[] { "SteamScreenshots.AddScreenshotToLibrary(\"", imageGalleryTiles.DataSource[selectedImageIndex].FilePath, "\", \"\", ", fullScreenImage.sprite.texture.width, ", ", fullScreenImage.sprite.texture.height, ") : ", handle }));
        }

        /// <summary>
        /// Only logs the callback id, the local handle and the result.
        /// </summary>
        public void OnScreenshotReadyResult(ScreenshotReady_t pCallback)
        {
            Debug.Log(string.Concat(new object[] { "[", ScreenshotReady_t.k_iCallback, " - ScreenshotReady] - ", pCallback.m_hLocal, " -- ", pCallback.m_eResult }));
        }

        /// <summary>
        /// The full screen buttons are hidden while the confirm dialog is up, and deleteImage shows
        /// them again.
        /// </summary>
        public void deleteImageDialog()
        {
            deleteDialogUICanvas.SetActive(true);
            MainUIMenu.selectUIObject(deleteDialogButton);
            foreach (GameObject g in fullScreenButtons)
            {
                g.SetActive(false);
            }
        }

        /// <summary>
        /// The buttons are restored on both answers. On yes, the file is deleted before
        /// closeFullScreen resets selectedImageIndex to −1. The list is then reloaded from disk and
        /// the order is reapplied, since the comparison was set on the old list.
        /// </summary>
        public void deleteImage(bool delete)
        {
            foreach (GameObject g in fullScreenButtons)
            {
                g.SetActive(true);
            }
            fullScreenImageUICanvas.SetActive(true);
            deleteDialogUICanvas.SetActive(false);
            if (delete)
            {
                File.Delete(imageGalleryTiles.DataSource[selectedImageIndex].FilePath);
                imageGalleryTiles.DataSource = getItems().ToObservableList(true);
                imageGalleryTiles.UpdateItems();
                orderByDropdownValueChanged();
                closeFullScreen();
                MainUIMenu.selectUIObject(selectedObject);
            }
            else
            {
                MainUIMenu.selectUIObject(fullScreenSelectedObject);
            }
        }

        public void deleteAllImageDialog()
        {
            tileViewUICanvas.SetActive(false);
            deleteAllDialogUICanvas.SetActive(true);
            MainUIMenu.selectUIObject(deleteAllDialogButton);
        }

        public void deleteAllImage(bool delete)
        {
            tileViewUICanvas.SetActive(true);
            deleteAllDialogUICanvas.SetActive(false);
            if (delete)
            {
                // Option 0 deletes files older than 30 days and option 1 older than 90. Option 2
                // deletes scores ≤ 0 and option 3 scores ≤ 10. The order must match
                // initDeleteAllDropdown.
                switch (deleteAllDropdown.value)
                {
                    case 0:
                        deleteOldPictures(30); 
                        break;
                    case 1:
                        deleteOldPictures(90);
                        break;
                    case 2:
                        deleteLowScorePictures(0);
                        break;
                    case 3:
                        deleteLowScorePictures(10);
                        break;
                }

                // Rebuilt from disk whether or not anything was deleted, then ordered again by the
                // current dropdown choice.
                imageGalleryTiles.DataSource = getItems().ToObservableList(true);
                imageGalleryTiles.UpdateItems();
                
                orderByDropdownValueChanged();
        }
            MainUIMenu.selectUIObject(selectedObject);
        }

        /// <summary>
        /// Deletes when age in days is strictly above minDays. TotalDays is fractional, so 30.5
        /// days is deleted with minDays 30 but exactly 30.0 is kept.
        /// </summary>
        private void deleteOldPictures(int minDays)
        {
            var root = GlobalValues.getSnapshotPath();
            try
            {
                if (!Directory.Exists(root))
                {
                    Directory.CreateDirectory(root);
                }
                var filesPath = Directory.GetFiles(root);
                for (var i = (filesPath.Length - 1); i >= 0; i--)
                {
                    var filePath = filesPath[i];
                    try
                    {
                        if (filePath.Contains(GlobalValues.getSnapshotFilePrefix()) && filePath.Contains(GlobalValues.getSnapshotFileFormat()))
                        {
                        // The date is the text right after the last prefix, as long as the date
                        // format string. A name that does not parse is passed over.
                        var dateString = filePath.Substring(filePath.LastIndexOf(GlobalValues.getSnapshotFilePrefix()) + GlobalValues.getSnapshotFilePrefix().Length, GlobalValues.getSnapshotFileDateFormat().Length);
                        var dateTime = System.DateTime.ParseExact(dateString, GlobalValues.getSnapshotFileDateFormat(), System.Globalization.CultureInfo.InvariantCulture);
                        if ((System.DateTime.Now - dateTime).TotalDays > minDays)
                        {
                            File.Delete(filePath);
                            }
                        }
                    }
                    catch (System.Exception ex) when (!(ex is IOException))
                    {
                        Debug.LogError("ImageGallery:: Not a snapshot file name: " + filePath + " (" + ex.Message + ")");
                    }
                    }
                }
            catch (IOException ex)
            {
                Debug.LogError("VirtualSnapshotScript:: There was a problem creating the snapshots directory! (" + ex.Message + ")");
            }
        }

        /// <summary>
        /// Deletes snapshot files whose score is at or below minScore. A score that does not parse
        /// counts as 0, so such files are deleted for both options.
        /// </summary>
        private void deleteLowScorePictures(int minScore)
        {
            var root = GlobalValues.getSnapshotPath();
            try
            {
                if (!Directory.Exists(root))
                {
                    Directory.CreateDirectory(root);
                }
                var filesPath = Directory.GetFiles(root);
                for (var i = (filesPath.Length - 1); i >= 0; i--)
                {
                    var filePath = filesPath[i];
                        if (filePath.Contains(GlobalValues.getSnapshotFilePrefix()) && filePath.Contains(GlobalValues.getSnapshotFileFormat()))
                        {
                        // The score is the text between the last underscore and the last dot, so a
                        // name ending "_12.png" gives "12".
                        var scoreString = filePath.Substring(filePath.LastIndexOf("_") + 1, filePath.LastIndexOf(".") - filePath.LastIndexOf("_") - 1);
                            var score = 0;
                            if (!int.TryParse(scoreString, out score))
                            {
                                score = 0;
                            }
                            if (score <= minScore)
                            {
                                File.Delete(filePath);
                            }
                        }
                }
            }
            catch (IOException ex)
            {
                Debug.LogError("VirtualSnapshotScript:: There was a problem creating the snapshots directory! (" + ex.Message + ")");
            }
        }

        /// <summary>
        /// When the full screen view is open, Back closes it and is consumed (true). Otherwise the
        /// caller handles Back.
        /// </summary>
        public bool canGoBack()
        {
            if (fullScreenImageUICanvas.GetActive())
            {
                closeFullScreen();
                return true;
            }
            return false;
        }

        /// <summary>
        /// The order dropdown applies its comparison once during setup, so the tiles start sorted.
        /// </summary>
        void Start()
        {
            initOrderByDropdown();
            initDeleteAllDropdown();
            MainUIMenu.selectUIObject(selectedObject);
        }

        private void initOrderByDropdown()
        {
            List<string> options = new List<string>();
            options.Add(LanguageManager.Instance.GetTextValue("UI.Menu.ImageGallery.OrderByOption.1"));
            options.Add(LanguageManager.Instance.GetTextValue("UI.Menu.ImageGallery.OrderByOption.2"));
            options.Add(LanguageManager.Instance.GetTextValue("UI.Menu.ImageGallery.OrderByOption.3"));
            options.Add(LanguageManager.Instance.GetTextValue("UI.Menu.ImageGallery.OrderByOption.4"));
            orderByDropdown.AddOptions(options);
            // The new value is ignored, and orderByDropdownValueChanged rereads
            // orderByDropdown.value.
            orderByDropdown.onValueChanged.AddListener(delegate(int value) { orderByDropdownValueChanged(); });
            orderByDropdownValueChanged();
        }

        /// <summary>
        /// The order of these options is what the switch in deleteAllImage relies on.
        /// </summary>
        private void initDeleteAllDropdown()
        {
            List<string> options = new List<string>();
            options.Add(LanguageManager.Instance.GetTextValue("UI.Menu.ImageGallery.DeleteAllOption.1"));
            options.Add(LanguageManager.Instance.GetTextValue("UI.Menu.ImageGallery.DeleteAllOption.2"));
            options.Add(LanguageManager.Instance.GetTextValue("UI.Menu.ImageGallery.DeleteAllOption.3"));
            options.Add(LanguageManager.Instance.GetTextValue("UI.Menu.ImageGallery.DeleteAllOption.4"));
            deleteAllDropdown.AddOptions(options);
        }

        /// <summary>
        /// Options 0 and 1 sort by file path, descending and ascending. Options 2 and 3 sort by
        /// score, descending and ascending. The comparison is stored so it can be reapplied after
        /// the data source is rebuilt.
        /// </summary>
        private void orderByDropdownValueChanged()
        {
            switch(orderByDropdown.value)
            {
                case 0:
                    itemsComparison = delegate(ImageGalleryItem x, ImageGalleryItem y)
                    {
                        return y.FilePath.CompareTo(x.FilePath);
                    };
                    break;
                case 1:
                    itemsComparison = delegate(ImageGalleryItem x, ImageGalleryItem y)
                    {
                        return x.FilePath.CompareTo(y.FilePath);
                    };
                    break;
                case 2:
                    itemsComparison = delegate(ImageGalleryItem x, ImageGalleryItem y)
                    {
                        return y.Score.CompareTo(x.Score);
                    };
                    break;
                case 3:
                    itemsComparison = delegate(ImageGalleryItem x, ImageGalleryItem y)
                    {
                        return x.Score.CompareTo(y.Score);
                    };
                    break;
            }

            // Set on the current DataSource object only, so a replaced DataSource starts without
            // it.
            imageGalleryTiles.DataSource.Comparison = itemsComparison;
        }

        /// <summary>
        /// Whatever state the gallery was left in, enabling it shows only the tile view.
        /// </summary>
        void OnEnable()
        {
            MainUIMenu.selectUIObject(selectedObject);
            deleteAllDialogUICanvas.SetActive(false);
            deleteDialogUICanvas.SetActive(false);
            fullScreenImageUICanvas.SetActive(false);
            tileViewUICanvas.SetActive(true);
        }

        void OnDisable()
        {
            // Both dialogs are closed with "no" so leaving the gallery never deletes anything and
            // the full screen buttons are turned back on; the full screen view is left off, as
            // the next Back would otherwise be used up closing it.
            deleteAllImage(false);
            deleteImage(false);
            fullScreenImageUICanvas.SetActive(false);
        }

        /// <summary>
        /// Creates the snapshot folder when missing, so a new install yields an empty list. Files
        /// are visited from the end of the listing; the shown order comes from the comparison. A
        /// file whose name fails to slice or parse is logged and left out.
        /// </summary>
        public List<ImageGalleryItem> getItems()
        {
            List<ImageGalleryItem> items = new List<ImageGalleryItem>();
            var root = GlobalValues.getSnapshotPath();
            try
            {
                if (!Directory.Exists(root))
                {
                    Directory.CreateDirectory(root);
                }
                var filesPath = Directory.GetFiles(root);
                for (var i = (filesPath.Length - 1); i >= 0; i--)
                {
                    var filePath = filesPath[i];
                    try
                    {
                        if (filePath.Contains(GlobalValues.getSnapshotFilePrefix()) && filePath.Contains(GlobalValues.getSnapshotFileFormat()))
                        {
                        var item = new ImageGalleryItem();
                            // The fixed-length text after the last prefix is parsed with the
                            // snapshot date format. Name then becomes the short date and short
                            // time in the current culture, so it no longer sorts by date.
                            item.Name = filePath.Substring(filePath.LastIndexOf(GlobalValues.getSnapshotFilePrefix()) + GlobalValues.getSnapshotFilePrefix().Length, 19);
                            var dateTime = System.DateTime.ParseExact(item.Name, GlobalValues.getSnapshotFileDateFormat(), System.Globalization.CultureInfo.InvariantCulture);
                            item.Name = dateTime.ToShortDateString() + " " + dateTime.ToShortTimeString();
                            var scoreString = filePath.Substring(filePath.LastIndexOf("_") + 1, filePath.LastIndexOf(".") - filePath.LastIndexOf("_") - 1);
                            // A score that does not parse counts as 0.
                            if (!int.TryParse(scoreString, out item.Score))
                            {
                                item.Score = 0;
                            }
                        item.FilePath = filePath;
                        items.Add(item);
                    }
                    }
                    catch (System.Exception ex) when (!(ex is IOException))
                    {
                        Debug.LogError("ImageGallery:: Not a snapshot file name: " + filePath + " (" + ex.Message + ")");
                    }
                }
            }
            catch (IOException ex)
            {
                Debug.LogError("VirtualSnapshotScript:: There was a problem creating the snapshots directory! (" + ex.Message + ")");
            }
            return items;
        }

        /// <summary>
        /// The sprite covers the whole texture with its pivot at the bottom-left corner.
        /// </summary>
        public Sprite loadNewSprite(string FilePath, float textureScale)
        {
            Texture2D texture = loadTexture(FilePath, textureScale);
            Sprite NewSprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0, 0));
            return NewSprite;
        }

        /// <summary>
        /// LoadImage resizes the 2×2 placeholder to the image's own size. The texture is then
        /// rescaled by textureScale, and 1 keeps the size. Returns null when the file is missing or
        /// cannot be decoded.
        /// </summary>
        private Texture2D loadTexture(string FilePath, float textureScale)
        {
            if (File.Exists(FilePath))
            {
                byte[] FileData;
                Texture2D Tex2D;

                FileData = File.ReadAllBytes(FilePath);
                Tex2D = new Texture2D(2, 2);
                if (Tex2D.LoadImage(FileData))
                {
                    TextureScale.Bilinear(Tex2D, (int)(Tex2D.width * textureScale), (int)(Tex2D.height * textureScale));
                    return Tex2D;
                }
            }
            else
            {
                Debug.Log("File doesn't exist: " + FilePath);
            }
            return null;
        }
    }
}

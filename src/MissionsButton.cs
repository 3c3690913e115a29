/*
 * Shows one mission tile: its number and a lock icon, taken from a MissionsTileItem. A null item
 * blanks the number and shows the lock; otherwise the lock is hidden only when the item is
 * available. Text or Image references that are not set are skipped.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UIWidgetsSamples;

public class MissionsButton : MonoBehaviour {
    public Image lockImage;
    public Text MissionIndex;

	private MissionsTileItem Item;

	public void SetData(MissionsTileItem item) {
		Item = item;

		if(Item == null) {
			if(MissionIndex != null) {
				MissionIndex.text = String.Empty;
            }

            if(lockImage != null) {
                lockImage.gameObject.SetActive(true);
            }
		} else {
			if(MissionIndex != null) {
				MissionIndex.text = Item.missionIndex.ToString();
			}

			if(lockImage != null) {
                if(Item.isAvailable) {
                    lockImage.gameObject.SetActive(false);
                } else {
                    lockImage.gameObject.SetActive(true);
                }
			}
		}
	}
}

/*
 * Uploads queued photo and probe-data rewards one item at a time, each on its own timer. Each
 * item's money is credited, then the item is removed from the front of its GlobalValues list. A
 * photo upload also restores one exposure. The interval per item comes from the bandwidth upgrade
 * level. Progress and earned totals are exposed for display. Upload runs from a start call until
 * the queue is empty, and then all of its counters reset to zero.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using TeamUtility.IO;

public class UploadData : MonoBehaviour {

	private bool uploadingPhoto = false;
	private bool uploadingProbeData = false;

	[HideInInspector]
	public int initialPhotoCount = 0;
	[HideInInspector]
	public int uploadPhotoProgress = 0;
	[HideInInspector]
	public int currentPhotosEarnedMoney = 0;

	private float uploadPhotoTimer;

	[HideInInspector]
	public int initialProbeDataCount = 0;
	[HideInInspector]
	public int uploadProbeDataProgress = 0;
	[HideInInspector]
	public int currentProbeDataEarnedMoney = 0;

	private float uploadProbeDataTimer;

	// Update is called once per frame
	void Update ()
	{
		if(uploadingPhoto)
		{
			if(GlobalValues.Instance.savedPhotosMoney.Count > 0)
			{
				uploadPhotoTimer += Time.deltaTime;

				if(uploadPhotoTimer > getBandwithTime())
				{
					uploadPhotoTimer = 0;

					int earnedMoney = (int)GlobalValues.Instance.savedPhotosMoney[0].GetValue();

					GameController.Instance.earnMoney(earnedMoney);
					currentPhotosEarnedMoney += earnedMoney;

					GameController.Instance.snapshotScript.recoverExposure(1);

					GlobalValues.Instance.savedPhotosMoney.RemoveAt(0);

					// Integer percent of the starting queue done: with 4 queued, 3 left gives 100
					// - 300/4 = 25. A start with an empty queue stops on the next Update before
					// reaching this division.
					uploadPhotoProgress = 100-GlobalValues.Instance.savedPhotosMoney.Count*100/initialPhotoCount;
				}
			}
			else
			{
				// Stopping also zeroes currentPhotosEarnedMoney, so readers see the total only
				// while the upload runs.
				stopUploadingPhotos();
			}
		}

		if(uploadingProbeData)
		{
			if(GlobalValues.Instance.savedProbeDataMoney.Count > 0)
			{
				uploadProbeDataTimer += Time.deltaTime;

				if(uploadProbeDataTimer > getBandwithTime())
				{
					uploadProbeDataTimer = 0;

					int earnedMoney = (int)GlobalValues.Instance.savedProbeDataMoney[0].GetValue();

					GameController.Instance.earnMoney(earnedMoney);

					currentProbeDataEarnedMoney += earnedMoney;

					GlobalValues.Instance.savedProbeDataMoney.RemoveAt(0);

					uploadProbeDataProgress = 100-GlobalValues.Instance.savedProbeDataMoney.Count*100/initialProbeDataCount;
				}
			}
			else
			{
				stopUploadingProbeData();
			}
		}
	}

	public void startUploadingPhotos()
	{
		// Repeated calls during an upload are ignored, so the initial count and totals are not
		// overwritten mid-run.
		if(uploadingPhoto) return;

		uploadingPhoto 			= true;
		uploadPhotoProgress 	= 0;
		currentPhotosEarnedMoney = 0;

		initialPhotoCount = GlobalValues.Instance.savedPhotosMoney.Count;
	}

	public void startUploadingProbeData()
	{
		if(uploadingProbeData) return;

		uploadingProbeData 		 = true;
		uploadProbeDataProgress  = 0;
		currentProbeDataEarnedMoney = 0;

		initialProbeDataCount = GlobalValues.Instance.savedProbeDataMoney.Count;
	}

	public void stopUploadingPhotos()
	{
		uploadingPhoto 			= false;
		uploadPhotoProgress 	= 0;
		initialPhotoCount 		= 0;
		currentPhotosEarnedMoney = 0;
	}

	public void stopUploadingProbeData()
	{
		uploadingProbeData 			= false;
		uploadProbeDataProgress 	= 0;
		initialProbeDataCount 		= 0;
		currentProbeDataEarnedMoney = 0;
	}

	public bool isUploadingPhoto()
	{
		return uploadingPhoto;
	}

	public bool isUploadingProbeData()
	{
		return uploadingProbeData;
	}

	public float getBandwithTime()
	{
		// Seconds per item: level 0 gives 1, level 1 gives 0.5, level 2 gives 0.25, and any other
		// level gives 2.
		switch(GlobalValues.Instance.currentBandwithUpgrade)
		{
		case 0:
			return 1f;
		case 1:
			return 0.5f;
		case 2:
			return 0.25f;
		}

		return 2f;
	}

}

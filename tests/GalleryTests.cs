/*
 * Exercises the main menu's photo gallery against real files in the snapshot folder. Photos are
 * either taken in game or written straight to disk under the game's naming scheme. The tests then
 * read the tile texts on screen to check sorting, the full-screen view and deletion. SavePhoto
 * builds a file name from the GlobalValues prefix, date format, score and extension, Scores reads
 * each tile's score, and OpenGallery reaches the gallery from the main menu. Both tests use the
 * same snapshot folder, so the second empties it before writing its own files.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class GalleryTests
{
	static string[] Scores()
	{
		// Cuts the leading "Score: " off each tile text, so "Score: 108" yields "108"; the sort
		// checks compare these strings in the order returned.
		return PhotoTests.Texts("ImageTileScore").Select(s => s.Substring("Score: ".Length)).ToArray();
	}

	/// <summary>A saved photo as the game names it, taken at taken.</summary>
	static string SavePhoto(DateTime taken, int score)
	{
		// The folder is created first so the write works when it does not exist yet. The image is
		// a blank 4x4 PNG, so the gallery takes the date and score from the name alone.
		Directory.CreateDirectory(GlobalValues.getSnapshotPath());
		string path = GlobalValues.getSnapshotPath() + GlobalValues.getSnapshotFilePrefix() + taken.ToString(GlobalValues.getSnapshotFileDateFormat()) + "_" + score + GlobalValues.getSnapshotFileFormat();
		File.WriteAllBytes(path, new Texture2D(4, 4).EncodeToPNG());
		return path;
	}

	static void OpenGallery()
	{
		Play.Begin("Main Menu");
		Play.Do("click BackButton", "click GalleryButton", "wait 1");
	}

	[Fact]
	public void TheGalleryListsThePhotosOfTheGameSortsOpensAndDeletesThem()
	{
		Snapshot snapshot = PhotoTests.BeginWithCamera();
		Tornado tornado = PhotoTests.PlaceTornado(snapshot, 400f, 0f, Tornado.TornadoCategory.EF2);
		// File names keep the wall clock's second, so each photo waits a real second for its own.
		Play.Do("press ToggleCamera", "press Snap", "wait 1.1");
		System.Threading.Thread.Sleep(1000);
		tornado.category = Tornado.TornadoCategory.EF5;
		Play.Do("press Snap", "wait 1.1");
		System.Threading.Thread.Sleep(1000);
		GameController.Instance.removeTornado(tornado);
		Play.Do("press Snap");
		// Two files written 40 and 100 days back give the date sort and the age delete entries
		// older than the three in-game shots.
		DateTime oldDate = DateTime.Now.AddDays(-100);
		SavePhoto(DateTime.Now.AddDays(-40), 20);
		string old = SavePhoto(oldDate, 5);

		OpenGallery();
		// The default order is newest first: the last shot (tornado removed) scores 0, the EF5
		// shot 108, the EF2 shot 54, then the 40 and 100 day old files.
		Assert.Equal(new[] { "0", "108", "54", "20", "5" }, Scores());
		Assert.Equal(oldDate.ToShortDateString() + " " + oldDate.ToShortTimeString(), PhotoTests.Texts("ImageTileName").Last());
		// Option 1 lists oldest first, option 3 by ascending score and option 2 by descending
		// score.
		Play.Do("select OrderByDropdown 1");
		Assert.Equal(new[] { "5", "20", "54", "108", "0" }, Scores());
		Play.Do("select OrderByDropdown 3");
		Assert.Equal(new[] { "0", "5", "20", "54", "108" }, Scores());
		Play.Do("select OrderByDropdown 2");
		Assert.Equal(new[] { "108", "54", "20", "5", "0" }, Scores());

		// Each open loads its image anew; closing releases it.
		Play.Do("select ImageGalleryTiles 1");
		Sprite shown = UnityEngine.Object.FindObjectOfType<UIWidgetsSamples.ImageGallery>().fullScreenImage.sprite;
		Texture2D shownTexture = shown.texture;
		Play.Do("press Cancel", "wait 0.1");
		// Unity's overloaded == reports destroyed objects as null, so this shows that Cancel
		// destroyed both the sprite and its texture.
		Assert.True(shown == null && shownTexture == null);
		Play.Do("select ImageGalleryTiles 0");
		Assert.Equal(new[] { "Score: 108" }, PhotoTests.Texts("FullScreenScore"));
		// While the full-screen view is open, no tile scores are on screen.
		Assert.Empty(PhotoTests.Texts("ImageTileScore"));
		Play.Do("click DeleteImageButton", "click DeleteYesButton");
		Assert.Equal(new[] { "54", "20", "5", "0" }, Scores());
		// Four files remain, so deleting removed the 108 photo from the folder as well as from the
		// list.
		Assert.Equal(4, Directory.GetFiles(GlobalValues.getSnapshotPath()).Length);

		// Delete-all option 1 removes the 100-day-old photo (score 5) and keeps the 40-day one;
		// option 3 then removes the score-0 photo.
		Play.Do("click DeleteAllButton", "select DeleteAllDropdown 1", "click DeleteAllYesButton");
		Assert.Equal(new[] { "54", "20", "0" }, Scores());
		Assert.False(File.Exists(old));
		Play.Do("click DeleteAllButton", "select DeleteAllDropdown 3", "click DeleteAllYesButton");
		Assert.Equal(new[] { "54", "20" }, Scores());

		// Leaving the gallery leaves nothing open in it: the Back of the next menu goes back.
		Play.Do("click BackButton", "click SettingsButton", "click BackButton");
		// GalleryButton is back on screen, so the Back after Settings returned to the menu that
		// lists the gallery.
		Assert.Contains("button GalleryButton\n", Play.Screen());
	}

	[Fact]
	public void DeletingByAgeKeepsPicturesUpToTheLimitAndByScoreDeletesUpToTheLimitAndAStrayNameIsPassedOver()
	{
		// Starting from an empty folder means the counts below see only the files this test
		// writes.
		if (Directory.Exists(GlobalValues.getSnapshotPath()))
			Directory.Delete(GlobalValues.getSnapshotPath(), true);
		DateTime now = DateTime.Now;
		// Ages of 29.9 and 30.1 days sit either side of a 30-day limit, and scores 0, 10 and 11
		// sit around a score limit.
		string days29 = SavePhoto(now.AddDays(-29.9), 50), days31 = SavePhoto(now.AddDays(-30.1), 51), score0 = SavePhoto(now, 0), score10 = SavePhoto(now, 10), score11 = SavePhoto(now, 11);
		// The first file has the prefix but no date or score, and the second lacks the prefix; the
		// count of 5 shows that neither becomes a tile.
		string stray = GlobalValues.getSnapshotPath() + "Snapshot_stray.png", other = GlobalValues.getSnapshotPath() + "notes.txt";
		File.WriteAllText(stray, "");
		File.WriteAllText(other, "");

		OpenGallery();
		Assert.Equal(5, Scores().Length);
		// Option 0 deletes by age: the 30.1-day photo goes, the 29.9-day one stays, and the stray
		// file is left alone.
		Play.Do("click DeleteAllButton", "select DeleteAllDropdown 0", "click DeleteAllYesButton");
		Assert.True(File.Exists(days29) && !File.Exists(days31) && File.Exists(stray));
		// Option 2 deletes the score-0 photo but keeps score 10; option 3 then also deletes score
		// 10 and keeps 11.
		Play.Do("click DeleteAllButton", "select DeleteAllDropdown 2", "click DeleteAllYesButton");
		Assert.True(!File.Exists(score0) && File.Exists(score10));
		Play.Do("click DeleteAllButton", "select DeleteAllDropdown 3", "click DeleteAllYesButton");
		Assert.True(!File.Exists(score10) && File.Exists(score11) && File.Exists(other));
		// Sorted numerically because the gallery's order is not checked here; only the 50 and 11
		// photos survive.
		Assert.Equal(new[] { "50", "11" }, Scores().OrderByDescending(int.Parse).ToArray());
	}
}

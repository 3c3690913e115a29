// The laptop (GameController.laptopUIObject) and the general store (generalStoreUIObject) under the HUD canvas: each a
// LaptopUIMenu with its tabs and readouts (score, money, photo storage, health, each with a change badge). The laptop's
// tabs are the map (LaptopMapNavigationUI), the shop (LaptopShopUI) and the inventory (LaptopInventoryUI with the
// UploadData of the GameController object); shop and inventory are locked when money is off or in a mission. The
// general store has one tab, its shop, which also brings back the car (at the respawners of its StoreZone.shopIndex).
using SmartLocalization.Editor;
using UIWidgets;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Host
{
	public static partial class Scenes
	{
		static void LaptopMenus(GameController controller)
		{
			Transform laptop = controller.laptopUIObject.transform;
			LaptopUIMenu menu = LaptopFrame(laptop, "Map", "Shop", "Inventory");
			menu.unavailableMissionMenus = new[] { 1, 2 };
			MapTab(menu.menus[0].transform, controller);
			ShopTab(menu.menus[1].transform, menu, false);
			InventoryTab(menu.menus[2].transform, controller.GetComponent<UploadData>());

			LaptopUIMenu store = LaptopFrame(controller.generalStoreUIObject.transform, "Store");
			ShopTab(store.menus[0].transform, store, true);
		}

		/// <summary>A LaptopUIMenu on root with a tab button and an (inactive) panel per tab, the unavailable screen and the readouts.</summary>
		static LaptopUIMenu LaptopFrame(Transform root, params string[] tabs)
		{
			LaptopUIMenu menu = root.gameObject.AddComponent<LaptopUIMenu>();
			menu.selectedTabColor = Color.white;
			menu.unselectedTabColor = Color.gray;
			menu.menus = new GameObject[tabs.Length];
			menu.PanelButtons = new Button[tabs.Length];
			for (int i = 0; i < tabs.Length; i++)
			{
				int index = i;
				Button tab = Make.Button(root, tabs[i] + "TabButton");
				tab.gameObject.AddComponent<Image>();
				Label(tab.transform, tabs[i] + "TabText", "UI.Ingame.Laptop.Tab." + tabs[i]);
				tab.onClick.AddListener(() => menu.ChangeSelectionButton(tab));
				tab.onClick.AddListener(() => menu.showMenu(index));
				menu.PanelButtons[i] = tab;
				menu.menus[i] = Make.Go(tabs[i] + "Panel", root, false, true);
			}
			menu.unavailableScreen = Make.Go("UnavailableScreen", root, false, true);
			Label(menu.unavailableScreen.transform, "UnavailableText", "UI.Ingame.Laptop.Unavailable");

			menu.scoreText = Readout(root, "Score", out menu.scoreEventUIView, out menu.scoreChangeText);
			menu.moneyText = Readout(root, "Money", out menu.moneyEventUIView, out menu.moneyChangeText);
			menu.photoStorageText = Readout(root, "PhotoStorage", out menu.photoStorageEventUIView, out menu.photoStorageChangeText);
			menu.healthText = Readout(root, "Health", out menu.healthEventUIView, out menu.healthChangeText);
			return menu;
		}

		static Text Readout(Transform root, string name, out GameObject badge, out Text change)
		{
			Text value = Make.Text(root, "Laptop" + name + "Text");
			badge = Make.Go("Laptop" + name + "Change", root, true, true);
			Make.Image(badge.transform, "Laptop" + name + "ChangeIcon");
			change = Make.Text(badge.transform, "Laptop" + name + "ChangeText");
			return value;
		}

		/// <summary>The map: the GPS cameras' view, the radar type with its legends and buttons, and the radar loading sign.</summary>
		static void MapTab(Transform panel, GameController controller)
		{
			LaptopMapNavigationUI map = panel.gameObject.AddComponent<LaptopMapNavigationUI>();
			map.rootGPSCamera = controller.mapCamera;
			map.GPSCameras = controller.GPSCameras;
			Make.Image(panel, "MapImage");
			map.loadingUI = Make.Go("RadarLoading", panel, false, true);
			map.radarTypeText = Make.Text(panel, "RadarTypeText");
			map.reflectivityLegend = Make.Image(panel, "ReflectivityLegend").gameObject;
			map.velocityLegend = Make.Image(panel, "VelocityLegend").gameObject;
			map.radarTypeButtons = Make.Go("RadarTypeButtons", panel, false, true);
			LabeledButton(map.radarTypeButtons.transform, "ReflectivityButton", "UI.Ingame.Laptop.RadarType.Reflectivity", () => map.setRadarType(0));
			LabeledButton(map.radarTypeButtons.transform, "VelocityButton", "UI.Ingame.Laptop.RadarType.Velocity", () => map.setRadarType(1));
			LabeledButton(panel, "SwitchRadarTypeButton", "UI.Ingame.Laptop.RadarType", map.switchRadarType);
		}

		/// <summary>The shop: a button per upgrade (the car respawn only at a general store), each with its price and label.</summary>
		static void ShopTab(Transform panel, LaptopUIMenu menu, bool generalStore)
		{
			LaptopShopUI shop = panel.gameObject.AddComponent<LaptopShopUI>();
			shop.mainMenu = menu;
			shop.upgradeGPSRadarButton = Upgrade(panel, shop, StoreZone.UpgradeType.GPS_DISTANCE, out shop.upgradeGPSButtonPriceText, out shop.upgradeGPSButtonText);
			shop.upgradeWindGaugeButton = Upgrade(panel, shop, StoreZone.UpgradeType.WIND_COMPASS, out shop.upgradeWindGaugePriceText, out shop.upgradeWindGaugeText);
			shop.upgradeProbeButton = Upgrade(panel, shop, StoreZone.UpgradeType.PROBE, out shop.upgradeProbePriceText, out shop.upgradeProbeText);
			shop.upgradePhotoStorageButton = Upgrade(panel, shop, StoreZone.UpgradeType.PHOTO_STORAGE, out shop.upgradePhotoStoragePriceText, out shop.upgradePhotoStorageText);
			shop.upgradeBandwithButton = Upgrade(panel, shop, StoreZone.UpgradeType.BANDWITH, out shop.upgradeBandwithPriceText, out shop.upgradeBandwithText);
			shop.upgradeBatteryButton = Upgrade(panel, shop, StoreZone.UpgradeType.BATTERY, out shop.upgradeBatteryPriceText, out shop.upgradeBatteryText);
			shop.convertScoreToMoneyButton = Upgrade(panel, shop, StoreZone.UpgradeType.SCORE_TO_MONEY, out shop.convertScoreToMoneyPriceText, out shop.convertScoreToMoneyText);
			shop.upgradeGasCanButton = Upgrade(panel, shop, StoreZone.UpgradeType.PORTABLE_GAS, out shop.upgradeGasCanPriceText, out shop.upgradeGasCanText);
			shop.upgradeReplacementTireButton = Upgrade(panel, shop, StoreZone.UpgradeType.REPLACEMENT_TIRE, out shop.upgradeReplacementTirePriceText, out shop.upgradeReplacementTireText);
			shop.upgradeHealthButton = Upgrade(panel, shop, StoreZone.UpgradeType.HEALTH, out shop.upgradeHealthPriceText, out shop.upgradeHealthText);
			if (generalStore)
				shop.respawnCarButton = Upgrade(panel, shop, StoreZone.UpgradeType.RESPAWN_CAR, out shop.respawnCarPriceText, out shop.respawnCarText);
		}

		/// <summary>A button named after the upgrade (UpgradeGPS_DISTANCEButton, ...) that buys it by name, as the inspector's event does.</summary>
		static Button Upgrade(Transform panel, LaptopShopUI shop, StoreZone.UpgradeType type, out Text price, out Text label)
		{
			string name = type.ToString();
			Button button = Make.Button(panel, "Upgrade" + name + "Button", () => shop.buyNewUpgrade(name));
			label = Make.Text(button.transform, "Upgrade" + name + "Text");
			price = Make.Text(button.transform, "Upgrade" + name + "Price");
			return button;
		}

		/// <summary>The inventory: uploads of photos and probe data, the camera battery and the charging batteries, the upload speed;
		/// and the canvas shown while a battery goes in or out.</summary>
		static void InventoryTab(Transform panel, UploadData uploadData)
		{
			LaptopInventoryUI inventory = panel.gameObject.AddComponent<LaptopInventoryUI>();
			inventory.uploadData = uploadData;
			inventory.inventoryUICanvas = Make.Go("InventoryCanvas", panel, true, true);
			Transform t = inventory.inventoryUICanvas.transform;
			inventory.uploadPhotosButton = Make.Button(t, "UploadPhotosButton", inventory.startPhotosUpload);
			inventory.uploadPhotosTitleText = Label(inventory.uploadPhotosButton.transform, "UploadPhotosTitle", "UI.Ingame.Laptop.UploadPhotos");
			inventory.uploadPhotosPriceText = Make.Text(inventory.uploadPhotosButton.transform, "UploadPhotosPrice");
			inventory.uploadPhotosProgress = Bar(inventory.uploadPhotosButton.transform, "UploadPhotosProgress");
			inventory.uploadProbeDataButton = Make.Button(t, "UploadProbeDataButton", inventory.startProbeDataUpload);
			inventory.uploadProbeDataTitleText = Label(inventory.uploadProbeDataButton.transform, "UploadProbeDataTitle", "UI.Ingame.Laptop.UploadProbeData");
			inventory.uploadProbeDataPriceText = Make.Text(inventory.uploadProbeDataButton.transform, "UploadProbeDataPrice");
			inventory.uploadProbeDataProgress = Bar(inventory.uploadProbeDataButton.transform, "UploadProbeDataProgress");

			inventory.chargingBatteryIcon = Make.Blank<Sprite>("ChargingBatteryIcon");
			inventory.alertBatteryIcon = Make.Blank<Sprite>("AlertBatteryIcon");
			inventory.fullBatteryIcon = Make.Blank<Sprite>("FullBatteryIcon");
			inventory.cameraBatteryButton = Battery(t, "CameraBattery", inventory.chargeCameraBattery, out inventory.cameraBatteryText, out inventory.cameraBatteryProgress, out inventory.cameraBatteryImage);
			int slots = 2;
			inventory.chargingBatteriesButtons = new Button[slots];
			inventory.chargingBatteriesTexts = new Text[slots];
			inventory.chargingBatteriesProgress = new Progressbar[slots];
			inventory.chargingBatteriesImages = new Image[slots];
			for (int i = 0; i < slots; i++)
			{
				int index = i;
				inventory.chargingBatteriesButtons[i] = Battery(t, "ChargingBattery" + (i + 1), () => inventory.useChargingBattery(index),
					out inventory.chargingBatteriesTexts[i], out inventory.chargingBatteriesProgress[i], out inventory.chargingBatteriesImages[i]);
			}
			inventory.bandwidthSpeedText = Make.Text(t, "BandwidthSpeed");

			inventory.inventoryOperationUICanvas = Make.Go("InventoryOperationCanvas", panel, false, true);
			inventory.cameraBatteryOperationText = Make.Text(inventory.inventoryOperationUICanvas.transform, "CameraBatteryOperationText");
			inventory.cameraBatteryOperationProgress = Bar(inventory.inventoryOperationUICanvas.transform, "CameraBatteryOperationProgress");
		}

		static Button Battery(Transform parent, string name, UnityAction onClick, out Text text, out Progressbar progress, out Image image)
		{
			Button button = Make.Button(parent, name + "Button", onClick);
			text = Make.Text(button.transform, name + "Text");
			progress = Bar(button.transform, name + "Progress");
			image = Make.Image(button.transform, name + "Image");
			return button;
		}

		/// <summary>A progress bar that shows its percent.</summary>
		static Progressbar Bar(Transform parent, string name)
		{
			Progressbar bar = Make.Child<Progressbar>(parent, name);
			bar.EmptyBarText = Make.Text(bar.transform, name + "Percent");
			return bar;
		}
	}
}

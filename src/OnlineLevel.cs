/*
 * Converts scores into XP, adds it to the player's PlayFab XP and maps XP to levels on a
 * square-root curve. Each add method scales the score by the title's XP multiplier, then addXP
 * reads the current XP from PlayFab, adds and caps it, writes it back and asks
 * OnlineAuthentication to reload user data so the gain is shown. SetUserPrefs writes the
 * appearance keys that GetUserData reads back.
 */
using UnityEngine;
using System.Collections.Generic;
using PlayFab;
using PlayFab.ClientModels;

public class OnlineLevel : MonoBehaviour {

	public static int maxOnlineLevel = 50;

	public static void addMissionXP (int missionIndex, int score, bool hasWon) {

		int xp = score;

		if (hasWon) {
			// A win gives score × multiplier / 0.5, so 100 points at multiplier 1 give 200 XP; a
			// loss gives the raw score.
			xp = (int)(xp * GlobalValues.Instance.xpMultiplier.GetValue () / 0.50f);
		}

		addXP (xp);

	}

	public static void addOnlineVersusXP (int score, bool hasWon) {

		int xp = score;
		
		if (hasWon) {
			xp = (int)(xp * GlobalValues.Instance.xpMultiplier.GetValue ());
		}
		
		addXP (xp);
	}

	public static void addFreeRoamingXP (int score) {
		int xp = score;

		// Free roaming always gives half: 100 points at multiplier 1 give 50 XP.
		xp = (int)(xp * GlobalValues.Instance.xpMultiplier.GetValue () * 0.5f);

		addXP (xp);
	}

	private static void addXP (int additionalXP ) {

		int actualXP;

		Debug.Log ("Adding "+additionalXP+" XP");

		// Nothing is sent while the player is not connected.
		if (!GlobalValues.Instance.isPlayerConnected) {

		} else {

			//Get users xp
			var request = new GetUserDataRequest() { PlayFabId = null, Keys = null};
			PlayFabClientAPI.GetUserData(request, result => {
				if(result.Data == null) {
					return;
				}

				if (result.Data.ContainsKey("XP") == false) {
					
					actualXP = 0;
				} else {
					
					actualXP = int.Parse (result.Data["XP"].Value );
				}
				
				// Capped at the XP where maxOnlineLevel starts, 1000 × 49² = 2,401,000.
				actualXP = Mathf.Min( getXPNeededForLevel(maxOnlineLevel), actualXP + additionalXP );

				//Set Player XP
				SetUserData(actualXP);
				
			}, (error) => {
				Debug.Log(error.GenerateErrorReport());
			});
		}
	}

	/// <summary>
	/// Level n starts at 1000 × (n − 1)² XP: level 1 at 0, level 2 at 1000, level 3 at 4000.
	/// </summary>
	public static int getXPNeededForLevel (int level) {
		return (int)( 1000 * Mathf.Pow ( level-1, 2)); 
	}

	/// <summary>
	/// Inverse of getXPNeededForLevel with integer division before the root: 4500 XP → 4 → 2 →
	/// level 3; 3999 XP → 3 → 1 → level 2. Clamped to 1..maxOnlineLevel.
	/// </summary>
	public static int getLevel (int xp) {
		return Mathf.Min (maxOnlineLevel, Mathf.Max(1, (int)Mathf.Sqrt ( xp / 1000 ) + 1));
	}

	private static void SetUserData(int xp) {
		var request = new UpdateUserDataRequest() {
			Data = new Dictionary<string, string>() { {"XP", xp.ToString() } }
		};
		PlayFabClientAPI.UpdateUserData(request, result => {
			Debug.Log("Successfully updated user data");
			if (OnlineAuthentication.Instance != null) {
				// Reloading lets GetUserData see the new XP and run the gain animation.
				OnlineAuthentication.Instance.GetUserData ();
			}
		}, error => {
			Debug.Log("Got error setting user data");
			Debug.Log(error.GenerateErrorReport());
		});
	}

	public static void SetUserPrefs(int playerGender, int playerSkinColor, int playerTopCloth, int playerBottomCloth, int playerShoes, int carType, int carColor, int carRust, int carReflection ) {

		var request = new UpdateUserDataRequest() {
			Data = new Dictionary<string, string>() { 
				{"PLAYER_GENDER", playerGender.ToString()},
				{"PLAYER_SKIN_COLOR", playerSkinColor.ToString()},
				{"PLAYER_TOP_CLOTH_INDEX", playerTopCloth.ToString()},
				{"PLAYER_BOTTOM_CLOTH_INDEX", playerBottomCloth.ToString()},
				{"PLAYER_SHOES_INDEX", playerShoes.ToString()},
				{"CAR_TYPE", carType.ToString()},
				{"CAR_COLOR", carColor.ToString()},
				{"CAR_RUST", carRust.ToString()},
				{"CAR_REFLECTION", carReflection.ToString()}
			}
		};
		PlayFabClientAPI.UpdateUserData(request, result => {
			Debug.Log("Successfully updated user data");
		}, error => {
			Debug.Log("Got error setting user data");
			Debug.Log(error.GenerateErrorReport());
		});
	}
		
}

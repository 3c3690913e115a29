using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// GameOver scene: shows the results GameController.gameOver stored in GlobalValues (how the match
/// ended and the scores) and goes back to the main menu. After a mission it also shows the
/// objectives reached, awards the mission XP, unlocks the next mission when the mission is won and
/// sends the score to the mission's leaderboard. After a versus match it gives the versus XP.
/// </summary>
public class GameOverUIMenu : MonoBehaviour {
	public GameObject finishTitle;
	public GameObject deadTitle;

	public GameObject neutralScoreObject;
	public Text neutralScoreText;

	public GameObject teamScoresObject;
	public Text redScoreText;
	public Text blueScoreText;

	public GameObject selectedObject;

	public GameObject missionObject;
	public GameObject missionWonTitle;
	public GameObject missionLostTitle;
	public Text primaryObjectiveText;
	public Image primaryObjectiveCheck;
	public Text secondaryObjectiveText;
	public Image secondaryObjectiveCheck;
	public Sprite checkOnSprite;
	public Sprite checkOffSprite;
	public GameObject newMissionObject;
	public LeaderboardMission leaderboard;

	void Start () {
		Cursor.visible = true;
		Cursor.lockState = CursorLockMode.None;

		bool isDead = GlobalValues.Instance.gameState == GlobalValues.GameState.DEAD;
		finishTitle.SetActive(!isDead);
		deadTitle.SetActive(isDead);

		// Versus shows both team scores; the other game types have one crew with no team.
		bool isVersus = GlobalValues.Instance.gameType == GlobalValues.GameType.ONLINE_VERSUS;
		neutralScoreObject.SetActive(!isVersus);
		teamScoresObject.SetActive(isVersus);
		neutralScoreText.text = GlobalValues.Instance.neutralTeamScore.ToString();
		redScoreText.text = GlobalValues.Instance.redTeamScore.ToString();
		blueScoreText.text = GlobalValues.Instance.blueTeamScore.ToString();
		if (isVersus) {
			addVersusXP();
		}

		bool isMission = GlobalValues.Instance.gameType == GlobalValues.GameType.SINGLEPLAYER_MISSION;
		missionObject.SetActive(isMission);
		if(isMission) {
			showMissionResults(isDead);
		}

		MainUIMenu.selectUIObject(selectedObject);
		Fader.UnFade(Color.black, 3f);
	}

	private void showMissionResults(bool isDead) {
		MissionValues mission = GlobalValues.Instance.getMissionValues();
		int missionIndex = GlobalValues.Instance.getMissionsIndex();
		int score = GlobalValues.Instance.neutralTeamScore;

		// Won when the crew's score reaches the objective score, the same rule as the in-game check.
		bool hasWon = !isDead && score >= GlobalValues.Instance.getObjectiveScore();
		missionWonTitle.SetActive(hasWon);
		missionLostTitle.SetActive(!hasWon);
		primaryObjectiveText.text = mission.getPrimaryObjectiveText();
		primaryObjectiveCheck.sprite = hasWon ? checkOnSprite : checkOffSprite;
		bool hasSecondaryObjective = mission.secondaryObjective != MissionValues.MissionObjective.NONE;
		secondaryObjectiveText.gameObject.SetActive(hasSecondaryObjective);
		secondaryObjectiveCheck.gameObject.SetActive(hasSecondaryObjective);
		secondaryObjectiveText.text = mission.getSecondaryObjectiveText();
		secondaryObjectiveCheck.sprite = mission.secondaryObjectiveSuccess ? checkOnSprite : checkOffSprite;

		OnlineLevel.addMissionXP(missionIndex, score, hasWon);

		// A won mission unlocks the next one; replaying an earlier mission never locks later ones.
		int nextMission = missionIndex + 1;
		bool unlocked = hasWon && nextMission < GlobalValues.Instance.missionsValues.Length && nextMission > PlayerPrefs.GetInt(PlayerPrefsManager.AVAILABLE_MISSION_INDEX, 0);
		if(unlocked) {
			PlayerPrefs.SetInt(PlayerPrefsManager.AVAILABLE_MISSION_INDEX, nextMission);
		}
		newMissionObject.SetActive(unlocked);

		leaderboard.updateLeaderboard(missionIndex);
	}

	// The local player earns his own score as XP; more when his team scored more than the other.
	private void addVersusXP () {
		PunTeams.Team team = TeamExtensions.GetTeam(PhotonNetwork.player);
		int teamScore = team == PunTeams.Team.red ? GlobalValues.Instance.redTeamScore : GlobalValues.Instance.blueTeamScore;
		int otherTeamScore = team == PunTeams.Team.red ? GlobalValues.Instance.blueTeamScore : GlobalValues.Instance.redTeamScore;
		OnlineLevel.addOnlineVersusXP(ScoreExtensions.GetScore(PhotonNetwork.player), teamScore > otherTeamScore);
	}

	public void showMainMenu () {
		Fader.Fade("Main Menu", Color.black, 1f);
	}
}

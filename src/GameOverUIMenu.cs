using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// GameOver scene: shows the results GameController.gameOver stored in GlobalValues (how the match
/// ended and the scores), gives the versus XP and goes back to the main menu.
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

		MainUIMenu.selectUIObject(selectedObject);
		Fader.UnFade(Color.black, 3f);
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

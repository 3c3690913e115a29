/*
 * Drives the score HUD. Start hides the three panels, tints them with the team colors while
 * keeping the red panel's alpha, and saves the objective panel's height. startGame lays out the
 * panels and starts a coroutine that runs every 2 seconds until the game is over. Each pass
 * refreshes the score texts and the objective checkmarks, then the layout. Team totals add up the
 * members' scores plus points banked from players who left, and toggleGameUI shows or hides the
 * panels by game type.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Scores : MonoBehaviour {

    public GameObject redScoreUIObject;
    public GameObject redScoreSelectionUIObject;
    public Text redScoreLabelText;
    public Text redScoreTabText;
    public GameObject blueScoreUIObject;
    public GameObject blueScoreSelectionUIObject;
    public Text blueScoreLabelText;
    public Text blueScoreTabText;
    public GameObject neutralScoreUIObject;
    public GameObject neutralScoreSelectionUIObject;
    public Text neutralScoreLabelText;
    public Text neutralTabScoreText;
    public Text neutralTabUserNameText;
    public Text neutralTabPhotoScoreText;
    public Text neutralTabPodScoreText;
    public Text neutralTabDeathCountText;
    public GameObject neutralTabObjectiveLayout;
    public Text neutralTabPrimaryObjectiveText;
    public Image neutralTabPrimaryObjectiveCheck;
    public Text neutralTabSecondaryObjectiveText;
    public Image neutralTabSecondaryObjectiveCheck;

    public GameObject ingameObjectiveLayout;
    public Text ingamePrimaryObjectiveText;
    public Image ingamePrimaryObjectiveCheck;
    public Text ingameSecondaryObjectiveText;
    public Image ingameSecondaryObjectiveCheck;

    public Sprite checkOffSprite;
    public Sprite checkOnSprite;

    /// <summary>
    /// Resizes always start from this saved height, so repeated layout passes never shrink the
    /// panel step by step.
    /// </summary>
    private float initialIngameObjectiveSizeY;

    //These are used in case a player leaves the game
    [HideInInspector]
    public int disconnectedBlueScore = 0;
    /// <summary>
    /// getTeamScore adds both disconnected totals, so a team keeps the points of players who left.
    /// </summary>
    [HideInInspector]
    public int disconnectedRedScore = 0;

    private GameController gameController;

    // Use this for initialization
    void Start () {
        // GameController must sit on this same GameObject; its isShowingUI and isGameOver drive
        // the layout and the refresh loop.
        gameController = GetComponent<GameController> ();

        redScoreUIObject.SetActive(false);
        blueScoreUIObject.SetActive(false);
        neutralScoreUIObject.SetActive(false);

        // The red panel's alpha is reused for all three tints, so only the hue follows the team
        // colors.
        float initialAlpha = redScoreUIObject.GetComponent<Image> ().color.a;
        redScoreUIObject.GetComponent<Image>().color = new Color (GlobalValues.Instance.redTeamColor.r, GlobalValues.Instance.redTeamColor.g, GlobalValues.Instance.redTeamColor.b, initialAlpha);
        blueScoreUIObject.GetComponent<Image>().color = new Color (GlobalValues.Instance.blueTeamColor.r, GlobalValues.Instance.blueTeamColor.g, GlobalValues.Instance.blueTeamColor.b, initialAlpha);
        neutralScoreUIObject.GetComponent<Image>().color = new Color (GlobalValues.Instance.neutralTeamColor.r, GlobalValues.Instance.neutralTeamColor.g, GlobalValues.Instance.neutralTeamColor.b, initialAlpha);

        initialIngameObjectiveSizeY = ingameObjectiveLayout.GetComponent<RectTransform> ().sizeDelta.y;
    }

    /// <summary>
    /// Needs Start to have run first, since the layout uses gameController and the saved objective
    /// height.
    /// </summary>
    public void startGame() {
        updateScoreLayouts ();
        StartCoroutine (updateTeamScores ());
    }

    private void updateScoreLayouts () {
        bool show = gameController.isShowingUI;
        List<PhotonPlayer> blueTeamPlayers = PunTeams.PlayersPerTeam[PunTeams.Team.blue];
        List<PhotonPlayer> redTeamPlayers = PunTeams.PlayersPerTeam[PunTeams.Team.red];
        // Any player on red or blue picks the team layout whatever the game type; the mission
        // branch runs only when both team lists are empty.
        if (blueTeamPlayers.Count > 0 || redTeamPlayers.Count > 0) {
            ingameObjectiveLayout.SetActive (false);
            redScoreUIObject.SetActive(show);
            blueScoreUIObject.SetActive(show);
            // A local player on neither team leaves both selection highlights as they were.
            if (PhotonNetwork.player.GetTeam() == PunTeams.Team.red) {
                redScoreSelectionUIObject.SetActive(show);
                blueScoreSelectionUIObject.SetActive(false);
            }
            else if (PhotonNetwork.player.GetTeam() == PunTeams.Team.blue) {
                redScoreSelectionUIObject.SetActive(false);
                blueScoreSelectionUIObject.SetActive(show);
            }
        } else  if (GlobalValues.Instance.gameType == GlobalValues.GameType.SINGLEPLAYER_MISSION) {
			neutralScoreUIObject.SetActive(show);
			neutralTabObjectiveLayout.SetActive (show);
			ingameObjectiveLayout.SetActive (show);
			neutralTabPrimaryObjectiveText.text = GlobalValues.Instance.getMissionValues ().getPrimaryObjectiveText ();
			neutralTabSecondaryObjectiveText.text = GlobalValues.Instance.getMissionValues ().getSecondaryObjectiveText ();
			ingamePrimaryObjectiveText.text = GlobalValues.Instance.getMissionValues ().getPrimaryObjectiveText ();
			ingameSecondaryObjectiveText.text = GlobalValues.Instance.getMissionValues ().getSecondaryObjectiveText ();
            // Without a secondary objective, its rows are hidden and the in-game panel is halved,
            // e.g. 200 becomes 100.
            if (GlobalValues.Instance.getMissionValues().secondaryObjective == MissionValues.MissionObjective.NONE) {
                neutralTabSecondaryObjectiveText.gameObject.SetActive(false);
                neutralTabSecondaryObjectiveCheck.gameObject.SetActive(false);
                ingameSecondaryObjectiveText.gameObject.SetActive(false);
                ingameSecondaryObjectiveCheck.gameObject.SetActive(false);
                ingameObjectiveLayout.GetComponent<RectTransform>().sizeDelta = new Vector2(ingameObjectiveLayout.GetComponent<RectTransform>().sizeDelta.x, initialIngameObjectiveSizeY / 2);
            } else {
                // Forces a layout pass so cachedTextGenerator counts lines for the new text; a
                // one-line secondary objective trims the panel to three quarters, e.g. 200 to 150.
                Canvas.ForceUpdateCanvases();
                if (ingameSecondaryObjectiveText.cachedTextGenerator.lines.Count == 1)
                    ingameObjectiveLayout.GetComponent<RectTransform>().sizeDelta = new Vector2(ingameObjectiveLayout.GetComponent<RectTransform>().sizeDelta.x, initialIngameObjectiveSizeY - (initialIngameObjectiveSizeY / 4));
            }
        }
        else {
            neutralTabObjectiveLayout.SetActive (false);
			ingameObjectiveLayout.SetActive (false);
            neutralScoreUIObject.SetActive(show);
        }
    }

    private IEnumerator updateTeamScores() {
        // The condition is checked before each pass, so refreshing stops once isGameOver is seen.
        while(!gameController.isGameOver) {
            redScoreLabelText.text = getTeamScore (PunTeams.Team.red).ToString ();
            // Tab texts copy the label text just set, so label and tab always match.
            redScoreTabText.text = redScoreLabelText.text;
            blueScoreLabelText.text = getTeamScore (PunTeams.Team.blue).ToString ();
            blueScoreTabText.text = blueScoreLabelText.text;
            neutralScoreLabelText.text = PhotonNetwork.player.GetScore().ToString();
            neutralTabScoreText.text = neutralScoreLabelText.text;
            neutralTabUserNameText.text = PhotonNetwork.player.NickName;
            neutralTabPhotoScoreText.text = PhotonNetwork.player.GetPhotoScore().ToString();
            neutralTabPodScoreText.text = PhotonNetwork.player.GetPodScore().ToString();
            neutralTabDeathCountText.text = PhotonNetwork.player.GetDeathCount().ToString();

            // The primary objective counts as met when the red, blue and none totals together
            // reach the objective score, e.g. objective 100 with 0, 0 and 100 turns it on.
            if (GlobalValues.Instance.gameType == GlobalValues.GameType.SINGLEPLAYER_MISSION && GlobalValues.Instance.getObjectiveScore () <= (getTeamScore (PunTeams.Team.red) + getTeamScore (PunTeams.Team.blue) + getTeamScore (PunTeams.Team.none))) {
				neutralTabPrimaryObjectiveCheck.sprite = checkOnSprite;
				ingamePrimaryObjectiveCheck.sprite = checkOnSprite;
			} else {
                neutralTabPrimaryObjectiveCheck.sprite = checkOffSprite;
				ingamePrimaryObjectiveCheck.sprite = checkOffSprite;
            }

            if (GlobalValues.Instance.gameType == GlobalValues.GameType.SINGLEPLAYER_MISSION && GlobalValues.Instance.getMissionValues().secondaryObjectiveSuccess) {
                neutralTabSecondaryObjectiveCheck.sprite = checkOnSprite;
                ingameSecondaryObjectiveCheck.sprite = checkOnSprite;
            } else {
                neutralTabSecondaryObjectiveCheck.sprite = checkOffSprite;
                ingameSecondaryObjectiveCheck.sprite = checkOffSprite;
            }

            // The layout is redone on each pass, so changes to team membership or isShowingUI
            // appear within 2 seconds.
            updateScoreLayouts ();
            yield return new WaitForSeconds(2);
        }
    }

    /// <summary>
    /// Adds up the GetScore of each member PunTeams lists, then the banked total for red or blue;
    /// the none team gets nothing extra. E.g. members with 30 and 20 plus 15 banked on blue give
    /// 65.
    /// </summary>
    public int getTeamScore(PunTeams.Team team) {
        int teamScore = 0;
        List<PhotonPlayer> teamPlayers = PunTeams.PlayersPerTeam [team];
        foreach (PhotonPlayer player in teamPlayers) {
            teamScore += player.GetScore();
        }
        switch (team) {
            case (PunTeams.Team.blue): {
                    teamScore += disconnectedBlueScore;
                } break;
            case (PunTeams.Team.red): {
                    teamScore += disconnectedRedScore;
                } break;
        }
        return teamScore;
    }

    /// <summary>
    /// Adds the player's current score to their team's bank; a player on neither team adds nothing.
    /// </summary>
    public void addDisconnectedScore (PhotonPlayer player) {
        switch (player.GetTeam ()) {
        case (PunTeams.Team.blue): {
                disconnectedBlueScore += player.GetScore ();
            }
            break;
        case (PunTeams.Team.red): {
                disconnectedRedScore += player.GetScore ();
            }
            break;
        }
    }


    /// <summary>
    /// Comparison for sorting with the higher score first, e.g. 50 against 30 returns -1, so 50
    /// sorts earlier.
    /// </summary>
    public static int SortByScore(PhotonPlayer p1, PhotonPlayer p2)
    {
        if (p1.GetScore() > p2.GetScore())
        {
            return -1;
        }
        if (p1.GetScore() < p2.GetScore())
        {
            return 1;
        }
        else
        {
            // Ordena por nickname se empate em pontos.
            return p1.NickName.CompareTo(p2.NickName);
        }
    }

    /// <summary>
    /// Unlike updateScoreLayouts, this picks panels by game type instead of team membership, and it
    /// never touches the selection highlights or the tab objective layout.
    /// </summary>
    public void toggleGameUI(bool isEnabled) {
        if (isEnabled) {
            if (GlobalValues.Instance.gameType == GlobalValues.GameType.ONLINE_VERSUS) {
                redScoreUIObject.SetActive(true);
                blueScoreUIObject.SetActive(true);
            } else  if (GlobalValues.Instance.gameType == GlobalValues.GameType.SINGLEPLAYER_MISSION) {
                neutralScoreUIObject.SetActive (true);
                ingameObjectiveLayout.SetActive (true);
            } else {
                neutralScoreUIObject.SetActive(true);
            }
        } else {
            ingameObjectiveLayout.SetActive (false);
            redScoreUIObject.SetActive(false);
            blueScoreUIObject.SetActive(false);
            neutralScoreUIObject.SetActive(false);
        }
    }
}

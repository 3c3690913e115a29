/*
 * Shows a per-mission Steam leaderboard by chaining asynchronous Steam calls, each started in one
 * method and finished in a CallResult handler. updateLeaderboard looks up the board for the
 * mission. The find handler then either uploads the current score or goes straight to downloading
 * the global top ten. The global handler fills ten rows. When the signed-in player is not among
 * them, it requests the entries around that player to fill three user rows. OnEnable must have
 * created the CallResults before updateLeaderboard runs. The handlers switch between the loading
 * indicator, the board and a localized status message.
 */
using Steamworks;
using UnityEngine;
using UnityEngine.UI;

public class LeaderboardMission : MonoBehaviour {
    public GameObject loading;
    public GameObject leaderboardRoot;
    public Text statusText;
    public GameObject topUser;
    public GameObject topBottom;
    /// <summary>
    /// When true, the find handler uploads GlobalValues' neutralTeamScore and downloads only after
    /// the upload reports back; when false, it only downloads the current standings.
    /// </summary>
    public bool uploadScore = true;
    /// <summary>
    /// Each rank text array is a row of three Text elements: slot 0 shows the rank, slot 1 the
    /// persona name and slot 2 the score. resetRankTexts and updateRankTexts index all three, so
    /// each array needs at least three entries.
    /// </summary>
    public Text[] user1RanksTexts;
    public Text[] user2RanksTexts;
    public Text[] user3RanksTexts;
    /// <summary>
    /// One row per position of the global download: entry i of the result is written to
    /// global(i+1)RanksTexts, so entry 0 goes to global1RanksTexts.
    /// </summary>
    public Text[] global1RanksTexts;
    public Text[] global2RanksTexts;
    public Text[] global3RanksTexts;
    public Text[] global4RanksTexts;
    public Text[] global5RanksTexts;
    public Text[] global6RanksTexts;
    public Text[] global7RanksTexts;
    public Text[] global8RanksTexts;
    public Text[] global9RanksTexts;
    public Text[] global10RanksTexts;
    private CGameID m_GameID;
    private CallResult<LeaderboardFindResult_t> LeaderboardFindResult;
    private CallResult<LeaderboardScoreUploaded_t> LeaderboardScoreUploaded;
    /// <summary>
    /// The global and around-user downloads use separate CallResults of the same type so that each
    /// result reaches its own handler.
    /// </summary>
    private CallResult<LeaderboardScoresDownloaded_t> GlobalLeaderboardScoresDownloaded;
    private CallResult<LeaderboardScoresDownloaded_t> UserLeaderboardScoresDownloaded;
    private SteamLeaderboard_t SteamLeaderboard;

    private void OnEnable() {
        if(!SteamManager.Initialized) {
            error();
            return;
        }

        m_GameID = new CGameID(SteamUtils.GetAppID());
        // Each CallResult is bound to its handler once here; later Steam calls only report back
        // through these objects via Set.
        LeaderboardFindResult = CallResult<LeaderboardFindResult_t>.Create(OnLeaderboardFindResult);
        LeaderboardScoreUploaded = CallResult<LeaderboardScoreUploaded_t>.Create(OnLeaderboardScoreUploaded);
        GlobalLeaderboardScoresDownloaded = CallResult<LeaderboardScoresDownloaded_t>.Create(OnGlobalLeaderboardScoresDownloaded);
        UserLeaderboardScoresDownloaded = CallResult<LeaderboardScoresDownloaded_t>.Create(OnUserLeaderboardScoresDownloaded);

        // Everything starts hidden until updateLeaderboard is called.
        loading.SetActive(false);
        leaderboardRoot.SetActive(false);
        statusText.gameObject.SetActive(false);
    }

    /// <summary>
    /// missionIndex is zero-based. The loading indicator stays up until a handler replaces it with
    /// the board or a status message.
    /// </summary>
    public void updateLeaderboard(int missionIndex) {
        leaderboardRoot.SetActive(false);
        loading.SetActive(true);
        statusText.gameObject.SetActive(false);

        if(SteamManager.Initialized) {
            // Boards are looked up by name built from the one-based mission number: index 0 looks
            // up "Mission 1" and index 4 looks up "Mission 5".
            SteamAPICall_t serverFindLeaderboard = SteamUserStats.FindLeaderboard("Mission " + (missionIndex + 1));
            LeaderboardFindResult.Set(serverFindLeaderboard);
        } else {
            error();
        }
    }

    /// <summary>
    /// Hides both the loading indicator and the board and shows the localized error text instead.
    /// It is used when Steam is unavailable, no board is found, or a call reports an I/O failure.
    /// </summary>
    private void error() {
        loading.SetActive(false);
        leaderboardRoot.SetActive(false);
        statusText.text = SmartLocalization.LanguageManager.Instance.GetTextValue("UI.Menu.Error");
        statusText.gameObject.SetActive(true);
    }

    /// <summary>
    /// Same layout as error() but with the localized empty-board text; it is reached when the
    /// global download returns zero entries.
    /// </summary>
    private void empty() {
        loading.SetActive(false);
        leaderboardRoot.SetActive(false);
        statusText.text = SmartLocalization.LanguageManager.Instance.GetTextValue("UI.Menu.Leaderboard.Empty");
        statusText.gameObject.SetActive(true);
    }

    /// <summary>
    /// m_bLeaderboardFound is a byte flag where zero means no board with that name exists. The
    /// board handle in pCallback is passed on only when the flag is non-zero.
    /// </summary>
    private void OnLeaderboardFindResult(LeaderboardFindResult_t pCallback, bool bIOFailure) {
        Debug.Log("[" + LeaderboardFindResult_t.k_iCallback + " - LeaderboardFindResult] - " + pCallback.m_hSteamLeaderboard + " -- " + pCallback.m_bLeaderboardFound);

        //error setting up a leaderboard on steam
        if(pCallback.m_bLeaderboardFound == 0) {
            error();
        }

        //show leaderboard
        else {
            //upload score
            if(uploadScore) {
                int score = GlobalValues.Instance.neutralTeamScore;
                // KeepBest leaves the stored entry in place when the new score is not better, so a
                // weaker run cannot lower the player's rank. No detail values are attached (null
                // array, count 0). The global download waits for OnLeaderboardScoreUploaded so
                // that the standings include this upload.
                SteamAPICall_t serverUploadLeaderboardScore = SteamUserStats.UploadLeaderboardScore(pCallback.m_hSteamLeaderboard, ELeaderboardUploadScoreMethod.k_ELeaderboardUploadScoreMethodKeepBest, score, null, 0);
                LeaderboardScoreUploaded.Set(serverUploadLeaderboardScore);
            }

            //load current state
            else {
                //global
                getGlobalLeaderboardEntries(pCallback.m_hSteamLeaderboard);
            }
        }
    }

    private void OnLeaderboardScoreUploaded(LeaderboardScoreUploaded_t pCallback, bool bIOFailure) {
        // The global download follows whether or not m_bSuccess is set, so a failed upload still
        // shows the current standings; a call that never reached Steam shows the error.
        Debug.Log("[" + LeaderboardScoreUploaded_t.k_iCallback + " - LeaderboardScoreUploaded] - " + pCallback.m_bSuccess + " -- " + pCallback.m_hSteamLeaderboard + " -- " + pCallback.m_nScore + " -- " + pCallback.m_bScoreChanged + " -- " + pCallback.m_nGlobalRankNew + " -- " + pCallback.m_nGlobalRankPrevious);
        if(bIOFailure) {
            error();
            return;
        }

        //global
        getGlobalLeaderboardEntries(pCallback.m_hSteamLeaderboard);
    }

    private void getGlobalLeaderboardEntries(SteamLeaderboard_t leaderboard) {
        // A Global request with range 1 to 10 asks for ranks 1 through 10. At most ten entries
        // come back, and fewer if the board holds fewer players.
        SteamAPICall_t serverDownloadLeaderboardEntries = SteamUserStats.DownloadLeaderboardEntries(leaderboard, ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobal, 1, 10);
        GlobalLeaderboardScoresDownloaded.Set(serverDownloadLeaderboardEntries);
    }

    private void OnGlobalLeaderboardScoresDownloaded(LeaderboardScoresDownloaded_t pCallback, bool bIOFailure) {
        Debug.Log("[" + LeaderboardScoresDownloaded_t.k_iCallback + " - GlobalLeaderboardScoresDownloaded] - " + pCallback.m_hSteamLeaderboard + " -- " + pCallback.m_hSteamLeaderboardEntries + " -- " + pCallback.m_cEntryCount);
        if(bIOFailure) {
            error();
            return;
        }

        // All ten rows are cleared first so rows past m_cEntryCount do not keep text from an
        // earlier mission. For example, with 4 entries, rows 5 to 10 stay blank.
        resetRankTexts(global1RanksTexts);
        resetRankTexts(global2RanksTexts);
        resetRankTexts(global3RanksTexts);
        resetRankTexts(global4RanksTexts);
        resetRankTexts(global5RanksTexts);
        resetRankTexts(global6RanksTexts);
        resetRankTexts(global7RanksTexts);
        resetRankTexts(global8RanksTexts);
        resetRankTexts(global9RanksTexts);
        resetRankTexts(global10RanksTexts);

        //empty leaderboard
        if(pCallback.m_cEntryCount == 0) {
            empty();
        }

        //display data
        else {
            // Becomes true when any downloaded top-ten entry belongs to the signed-in Steam user.
            // It decides whether the extra around-user download is needed.
            bool found = false;

            //load global entries
            for(int i = 0; i < pCallback.m_cEntryCount; i++) {
                //fetch data
                int[] details = new int[0];
                LeaderboardEntry_t leaderboardEntry;
                // No detail ints are requested, so an empty array and a count of 0 are passed.
                SteamUserStats.GetDownloadedLeaderboardEntry(pCallback.m_hSteamLeaderboardEntries, i, out leaderboardEntry, details, 0);
                CSteamID entrySteamID = leaderboardEntry.m_steamIDUser;
                // The displayed name is resolved from the entry's Steam ID through the friends
                // interface, not stored on the board.
                string name = SteamFriends.GetFriendPersonaName(entrySteamID);

                //update texts
                switch(i) {
                    case 0:
                        if(entrySteamID.m_SteamID == SteamUser.GetSteamID().m_SteamID) {
                            found = true;
                        }
                        updateRankTexts(global1RanksTexts, entrySteamID, leaderboardEntry.m_nGlobalRank.ToString(), name, leaderboardEntry.m_nScore.ToString());
                        break;
                    case 1:
                        if(entrySteamID.m_SteamID == SteamUser.GetSteamID().m_SteamID) {
                            found = true;
                        }
                        updateRankTexts(global2RanksTexts, entrySteamID, leaderboardEntry.m_nGlobalRank.ToString(), name, leaderboardEntry.m_nScore.ToString());
                        break;
                    case 2:
                        if(entrySteamID.m_SteamID == SteamUser.GetSteamID().m_SteamID) {
                            found = true;
                        }
                        updateRankTexts(global3RanksTexts, entrySteamID, leaderboardEntry.m_nGlobalRank.ToString(), name, leaderboardEntry.m_nScore.ToString());
                        break;
                    case 3:
                        if(entrySteamID.m_SteamID == SteamUser.GetSteamID().m_SteamID) {
                            found = true;
                        }
                        updateRankTexts(global4RanksTexts, entrySteamID, leaderboardEntry.m_nGlobalRank.ToString(), name, leaderboardEntry.m_nScore.ToString());
                        break;
                    case 4:
                        if(entrySteamID.m_SteamID == SteamUser.GetSteamID().m_SteamID) {
                            found = true;
                        }
                        updateRankTexts(global5RanksTexts, entrySteamID, leaderboardEntry.m_nGlobalRank.ToString(), name, leaderboardEntry.m_nScore.ToString());
                        break;
                    case 5:
                        if(entrySteamID.m_SteamID == SteamUser.GetSteamID().m_SteamID) {
                            found = true;
                        }
                        updateRankTexts(global6RanksTexts, entrySteamID, leaderboardEntry.m_nGlobalRank.ToString(), name, leaderboardEntry.m_nScore.ToString());
                        break;
                    case 6:
                        if(entrySteamID.m_SteamID == SteamUser.GetSteamID().m_SteamID) {
                            found = true;
                        }
                        updateRankTexts(global7RanksTexts, entrySteamID, leaderboardEntry.m_nGlobalRank.ToString(), name, leaderboardEntry.m_nScore.ToString());
                        break;
                    case 7:
                        if(entrySteamID.m_SteamID == SteamUser.GetSteamID().m_SteamID) {
                            found = true;
                        }
                        updateRankTexts(global8RanksTexts, entrySteamID, leaderboardEntry.m_nGlobalRank.ToString(), name, leaderboardEntry.m_nScore.ToString());
                        break;
                    case 8:
                        if(entrySteamID.m_SteamID == SteamUser.GetSteamID().m_SteamID) {
                            found = true;
                        }
                        updateRankTexts(global9RanksTexts, entrySteamID, leaderboardEntry.m_nGlobalRank.ToString(), name, leaderboardEntry.m_nScore.ToString());
                        break;
                    case 9:
                        if(entrySteamID.m_SteamID == SteamUser.GetSteamID().m_SteamID) {
                            found = true;
                        }
                        updateRankTexts(global10RanksTexts, entrySteamID, leaderboardEntry.m_nGlobalRank.ToString(), name, leaderboardEntry.m_nScore.ToString());
                        break;
                    default:
                        break;
                }
            }

            //player was in top 10
            if(found) {
                // The player already appears in the top ten, so the board is shown with topBottom
                // active and the separate topUser section hidden.
                loading.SetActive(false);
                leaderboardRoot.SetActive(true);
                topBottom.SetActive(true);
                topUser.SetActive(false);
            }

            //load user data
            else {
                // The board stays hidden behind the loading indicator until the around-user
                // handler shows it.
                getUserLeaderboardEntries(pCallback.m_hSteamLeaderboard);
            }
        }
    }

    //could go into own class
    private void getUserLeaderboardEntries(SteamLeaderboard_t leaderboard) {
        // GlobalAroundUser with range -1 to 1 asks for one entry above the user, the user and one
        // below. A player ranked 57 gets ranks 56, 57 and 58; at the top or bottom of the board
        // fewer than three come back.
        SteamAPICall_t serverDownloadLeaderboardEntries = SteamUserStats.DownloadLeaderboardEntries(leaderboard, ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobalAroundUser, -1, 1);
        UserLeaderboardScoresDownloaded.Set(serverDownloadLeaderboardEntries);
    }

    /// <summary>
    /// Shows the board in the layout with topUser active and topBottom inactive. The global rows
    /// written by the previous handler stay as they were.
    /// </summary>
    private void OnUserLeaderboardScoresDownloaded(LeaderboardScoresDownloaded_t pCallback, bool bIOFailure) {
        Debug.Log("[" + LeaderboardScoresDownloaded_t.k_iCallback + " - UserLeaderboardScoresDownloaded] - " + pCallback.m_hSteamLeaderboard + " -- " + pCallback.m_hSteamLeaderboardEntries + " -- " + pCallback.m_cEntryCount);

        // The three user rows are cleared first, so a download with fewer than three entries
        // leaves the remaining rows blank.
        resetRankTexts(user1RanksTexts);
        resetRankTexts(user2RanksTexts);
        resetRankTexts(user3RanksTexts);

        //display data
        loading.SetActive(false);
        leaderboardRoot.SetActive(true);
        topBottom.SetActive(false);
        topUser.SetActive(true);

        //load user entries
        for(int i = 0; i < pCallback.m_cEntryCount; i++) {
            //fetch data
            int[] details = new int[0];
            LeaderboardEntry_t leaderboardEntry;
            SteamUserStats.GetDownloadedLeaderboardEntry(pCallback.m_hSteamLeaderboardEntries, i, out leaderboardEntry, details, 0);
            CSteamID entrySteamID = leaderboardEntry.m_steamIDUser;
            string name = SteamFriends.GetFriendPersonaName(entrySteamID);

            //update texts
            switch(i) {
                // Rows follow download order, so the player's own row is the middle one only when
                // someone ranks directly above them.
                case 0:
                    updateRankTexts(user1RanksTexts, entrySteamID, leaderboardEntry.m_nGlobalRank.ToString(), name, leaderboardEntry.m_nScore.ToString());
                    break;
                case 1:
                    updateRankTexts(user2RanksTexts, entrySteamID, leaderboardEntry.m_nGlobalRank.ToString(), name, leaderboardEntry.m_nScore.ToString());
                    break;
                case 2:
                    updateRankTexts(user3RanksTexts, entrySteamID, leaderboardEntry.m_nGlobalRank.ToString(), name, leaderboardEntry.m_nScore.ToString());
                    break;
                default:
                    break;
            }
        }
    }

    //helper
    private void resetRankTexts(Text[] texts) {
        // Only the text is cleared; the font style and colour set by updateRankTexts stay until
        // the row is written again.
        texts[0].text = string.Empty;
        texts[1].text = string.Empty;
        texts[2].text = string.Empty;
    }

    //helper
    private void updateRankTexts(Text[] texts, CSteamID steamId, string rank, string name, string score) {
        // Rank, name and score go into slots 0, 1 and 2 of the row.
        texts[0].text = rank;
        texts[1].text = name;
        texts[2].text = score;

        //highlight user
        if(steamId.m_SteamID == SteamUser.GetSteamID().m_SteamID) {
            texts[0].fontStyle = FontStyle.Bold;
            texts[1].fontStyle = FontStyle.Bold;
            texts[2].fontStyle = FontStyle.Bold;

            texts[0].color = new Color(texts[0].color.r, texts[0].color.g, texts[0].color.b, 1);
            texts[1].color = new Color(texts[0].color.r, texts[0].color.g, texts[0].color.b, 1);
            texts[2].color = new Color(texts[0].color.r, texts[0].color.g, texts[0].color.b, 1);
        }
        else {
            texts[0].fontStyle = FontStyle.Normal;
            texts[1].fontStyle = FontStyle.Normal;
            texts[2].fontStyle = FontStyle.Normal;

            texts[0].color = new Color(texts[0].color.r, texts[0].color.g, texts[0].color.b, 0.75f);
            texts[1].color = new Color(texts[0].color.r, texts[0].color.g, texts[0].color.b, 0.75f);
            texts[2].color = new Color(texts[0].color.r, texts[0].color.g, texts[0].color.b, 0.75f);
        }
    }
}

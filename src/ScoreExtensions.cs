/*
 * Keeps per-player score counters in Photon custom properties under the PunPlayerScores keys.
 * Reads go through GetValue, which treats a missing key as 0. Writes build a Hashtable and pass it
 * to SetCustomProperties. AddValue reads the current value, adds to it and writes the sum back.
 * AddScore with a ScoreEvent adds the amount to the matching category counter as well as the
 * total, and reports it to GameController.
 */
using ExitGames.Client.Photon;

public static class ScoreExtensions
{
	/// <summary>
	/// Zeroes all five counters, including death count and ping.
	/// </summary>
	public static void reset(this PhotonPlayer player)
    {
        Hashtable score = new Hashtable();
        score[PunPlayerScores.PlayerScoreProp] = 0;
		score[PunPlayerScores.PhotoScoreProp] = 0;
		score[PunPlayerScores.PodScoreProp] = 0;
		score[PunPlayerScores.DeathCountProp] = 0;
        score[PunPlayerScores.PingProp] = 0;
        player.SetCustomProperties(score);
    }

	/// <summary>
	/// Leaves death count and ping alone, so a death can zero the score while keeping the death it
	/// just counted.
	/// </summary>
	public static void resetScores(this PhotonPlayer player)
    {
        Hashtable score = new Hashtable();
        score[PunPlayerScores.PlayerScoreProp] = 0;
		score[PunPlayerScores.PhotoScoreProp] = 0;
		score[PunPlayerScores.PodScoreProp] = 0;
        player.SetCustomProperties(score);
    }

    private static void SetScore(this PhotonPlayer player, int newScore)
    {
        Hashtable score = new Hashtable();
        score[PunPlayerScores.PlayerScoreProp] = newScore;
        player.SetCustomProperties(score);
    }

    public static void AddScore(this PhotonPlayer player, int scoreToAddToCurrent)
    {
        AddValue(player, scoreToAddToCurrent, PunPlayerScores.PlayerScoreProp);
    }

	/// <summary>
	/// A zero amount returns before any branch, including DEATH, so a death reported with 0 is not
	/// counted.
	/// </summary>
	public static void AddScore(this PhotonPlayer player, int scoreToAddToCurrent, GameController.ScoreEvent scoreEvent)
	{
		if (scoreToAddToCurrent == 0) {
			return;
		}
		switch(scoreEvent) {
			case(GameController.ScoreEvent.PHOTO) : {
				AddValue (player, scoreToAddToCurrent, PunPlayerScores.PhotoScoreProp);
				AddValue (player, scoreToAddToCurrent, PunPlayerScores.PlayerScoreProp);
				// The event is reported for PhotonNetwork.player, the local player, whichever
				// player was passed in.
				GameController.Instance.addScoreEvent (PhotonNetwork.player, scoreToAddToCurrent, scoreEvent);
			} break;
			case(GameController.ScoreEvent.DEATH) : {
				AddValue(player, 1, PunPlayerScores.DeathCountProp);
				if (GlobalValues.Instance.gameType == GlobalValues.GameType.ONLINE_VERSUS) {
					// Versus halves the total with integer division, e.g. 7 becomes 3; the event
					// then reports the loss, -4.
					int lostScore = player.GetScore() - player.GetScore() / 2;
					// Only the total is halved; the photo and pod counters keep their values.
					SetScore (player, player.GetScore() - lostScore);
					GameController.Instance.addScoreEvent (PhotonNetwork.player, -lostScore, scoreEvent);
				} else {
					// The loss is reported before resetScores zeroes the score; in the other order
					// the event would report 0.
					GameController.Instance.addScoreEvent (PhotonNetwork.player, -(player.GetScore()), scoreEvent);
					player.resetScores ();
				}
				} break;
			case(GameController.ScoreEvent.POD) : {
					AddValue (player, scoreToAddToCurrent, PunPlayerScores.PodScoreProp);
					AddValue (player, scoreToAddToCurrent, PunPlayerScores.PlayerScoreProp);
					GameController.Instance.addScoreEvent (PhotonNetwork.player, scoreToAddToCurrent, scoreEvent);
				} break;
			case(GameController.ScoreEvent.TORNADO_PLAYER) : {
					AddValue(player, scoreToAddToCurrent, PunPlayerScores.PlayerScoreProp);
					GameController.Instance.addScoreEvent (PhotonNetwork.player, scoreToAddToCurrent, scoreEvent);
				} break;
			case(GameController.ScoreEvent.TORNADO_CAR) : {
					AddValue(player, scoreToAddToCurrent, PunPlayerScores.PlayerScoreProp);
					GameController.Instance.addScoreEvent (PhotonNetwork.player, scoreToAddToCurrent, scoreEvent);
				} break;
			case(GameController.ScoreEvent.TORNADO_ANIMAL) : {
					AddValue(player, scoreToAddToCurrent, PunPlayerScores.PlayerScoreProp);
					GameController.Instance.addScoreEvent (PhotonNetwork.player, scoreToAddToCurrent, scoreEvent);
				} break;
			case(GameController.ScoreEvent.TORNADO_OBJECT) : {
					// Object hits add to the total without a GameController score event.
					AddValue(player, scoreToAddToCurrent, PunPlayerScores.PlayerScoreProp);
				} break;

		}
	}

   	public static void SetPing(this PhotonPlayer player, int newPing)
    {
        Hashtable ping = new Hashtable();
        ping[PunPlayerScores.PingProp] = newPing;
        player.SetCustomProperties(ping);
    }

    public static int GetScore(this PhotonPlayer player)
    {
        return player.GetValue(PunPlayerScores.PlayerScoreProp);
    }
		
	public static int GetPhotoScore(this PhotonPlayer player)
	{
		return player.GetValue(PunPlayerScores.PhotoScoreProp );
	}

	public static int GetPodScore(this PhotonPlayer player)
	{
		return player.GetValue(PunPlayerScores.PodScoreProp );
	}

	public static int GetDeathCount(this PhotonPlayer player)
	{
		return player.GetValue(PunPlayerScores.DeathCountProp );
	}

    public static int GetPing(this PhotonPlayer player)
    {
		return player.GetValue(PunPlayerScores.PingProp);
    }

	/// <summary>
	/// A missing key yields 0; a present value is cast straight to int, so it must have been stored
	/// as an int.
	/// </summary>
	static int GetValue(this PhotonPlayer player, string propKey)
    {
        object v;
        if (player.CustomProperties.TryGetValue(propKey, out v))
        {
            return (int)v;
        }
        return 0;
    }

    /// <summary>
    /// Example: a stored 10 plus 5 writes 15 under the same key.
    /// </summary>
    private static void AddValue(this PhotonPlayer player, int scoreToAddToCurrent, string propKey)
    {
        int current = player.GetValue(propKey);
        current += scoreToAddToCurrent;

        Hashtable score = new Hashtable();
        score[propKey] = current;
        player.SetCustomProperties(score);
    }
}

/*
 * Networked pod that, once activated, finds the nearest qualifying tornado and keeps the best
 * distance-based score within a reporting window, then hands that score to the local player. Only
 * the owner scores; other clients interpolate the transform received in OnPhotonSerializeView and
 * flicker the light. A remote copy learns its team color by calling retrievePodInfo on the owner,
 * which answers with updatePodInfo. The nearest tornado and score are refreshed once per second
 * and reported every updateTime seconds. Player trigger contacts register or clear the pod as the
 * player's interaction target.
 */
using UnityEngine;

public class TornadoPod : Photon.MonoBehaviour
{
    public Transform center;
    public GameObject helix;
    public GameObject arrow;
    public GameObject flickeringLight;

    /// <summary>
    /// The score falls linearly from maxScore at distance 0 to 0 at maxScoreDistance.
    /// </summary>
    public float maxScoreDistance = 500;
    public int maxScore = 20;
    
    public CarTornado attachedCar;

    public GameObject mapIcon;

    /// <summary>
    /// Seconds between score reports.
    /// </summary>
    public int updateTime = 10;
    public Texture icon;
    /// <summary>
    /// The icon is drawn only while the local player is strictly between these distances; iconSize
    /// is in pixels.
    /// </summary>
    public float minIconDistance = 100;
    public float maxIconDistance = 600;
    public float iconSize = 20;

    private float updateTornadotimer;
    private float updateScoretimer;

    private GameController gameController;

    private Tornado nearTornado;
    
    private float colorChangeValue;

    /// <summary>
    /// Black means the team is not yet known, and the flicker is skipped until it changes.
    /// </summary>
    public Color teamColor = Color.black;

    private bool activated;
    /// <summary>
    /// True within half the nearest tornado's collider radius, which multiplies the score by 5.
    /// </summary>
    private bool insideTornado;

    /// <summary>
    /// Best score in the current reporting window, reset to 0 after each report.
    /// </summary>
    private int currentMaxScore;

    // Photon Serialized View 
    private Vector3 networkTransformPosition = Vector3.zero;
    private Quaternion networkTransformRotation = Quaternion.identity;
    /// <summary>
    /// Lets the first received state be applied directly instead of being interpolated from the
    /// spawn point.
    /// </summary>
    private bool firstTake = true;

       // Use this for initialization
    void Start ()
    {
        gameController = GameController.Instance;

        // Hidden until activation, after which only the owner shows it.
        mapIcon.SetActive(false);

        // A view with id 0 is treated like a local pod and picks its color from this client's own
        // team.
        if (!photonView.isMine && photonView.viewID != 0)
        {
            // The owner replies through updatePodInfo to all other clients, not only to the one
            // that asked.
            photonView.RPC("retrievePodInfo", photonView.owner);
        }
        else
        {
            if (PhotonNetwork.player.GetTeam() == PunTeams.Team.blue)
                teamColor = GlobalValues.Instance.blueTeamColor;
            else
                teamColor = GlobalValues.Instance.redTeamColor;
        }
        
	}

    public void activate()
    {
        // Sent to all clients including this one, so every copy starts spinning and plays the
        // sound.
        photonView.RPC("activateRPC", PhotonTargets.All);
    }

    [PunRPC]
    void activateRPC()
    {
        helix.GetComponent<CircularGravityForce.RotateAround>().enabled = true;
        arrow.GetComponent<CircularGravityForce.RotateAround>().enabled = true;
        GetComponent<AudioSource>().Play();
        activated = true;
        if (photonView.isMine)
        {
            mapIcon.SetActive(true);
        }
        else
        {
            mapIcon.SetActive(false);
        }
    }

    [PunRPC]
    void retrievePodInfo()
    {
        // Runs on the owner and sends the owner's team.
        photonView.RPC("updatePodInfo", PhotonTargets.Others, PhotonNetwork.player.GetTeam());
    }

    [PunRPC]
    void updatePodInfo(PunTeams.Team team)
    {
        // Any team other than blue, including none, gets the red color.
        if (team == PunTeams.Team.blue)
            teamColor = GlobalValues.Instance.blueTeamColor;
        else
            teamColor = GlobalValues.Instance.redTeamColor;
    }
    
    [PunRPC]
    void emitSound()
    {
        GetComponent<AudioSource>().Play();
    }
    
    private bool isTurningLightOn = true;

	// Update is called once per frame
	void Update ()
    {
        if (!activated)
            return;

        // colorChangeValue goes from 0 to 1 in one second and back, a 2 s cycle; at 0.5 the light
        // is at half the team color.
        if (teamColor != Color.black)
        {
            if (isTurningLightOn)
            {
                colorChangeValue += Time.deltaTime;
                if (colorChangeValue >= 1)
                {
                    colorChangeValue = 1;
                    isTurningLightOn = false;
                }
            }
            else
            {
                colorChangeValue -= Time.deltaTime;
                if (colorChangeValue <= 0)
                {
                    colorChangeValue = 0;
                    isTurningLightOn = true;
                }
            }

            flickeringLight.GetComponent<Renderer>().material.color = new Color(teamColor.r * colorChangeValue, teamColor.g * colorChangeValue, teamColor.b * colorChangeValue);
        }

        // Non-owners stop here, so only the owner destroys the pod, scores or reports.
        if (photonView != null && !photonView.isMine)
        {
            // Interpolation waits until a non-default position or rotation has arrived, so a copy
            // does not drift toward the origin.
            if (networkTransformPosition != Vector3.zero || networkTransformRotation != Quaternion.identity)
            {
                transform.position = Vector3.Lerp(transform.position, networkTransformPosition, Time.deltaTime * 5);
                transform.rotation = Quaternion.Lerp(transform.rotation, networkTransformRotation, Time.deltaTime * 5);
            }
            return;
        }

        // Once the car is gone the pod is destroyed across the network.
        if (attachedCar == null)
        {
            PhotonNetwork.Destroy(gameObject);
            return;
        }


        // Checking for -1 first keeps nearTornado from being read when no tornado was found.
        if(nearTornadoDistance != -1 && nearTornadoDistance <= nearTornado.getTornadoColliderRadius()*0.5f)
        {
            insideTornado = true;
        }
        else
        {
            insideTornado = false;
        }


        // Within the full collider radius the mission objective is updated on every frame, not
        // once.
        if (nearTornadoDistance != -1 && nearTornadoDistance <= nearTornado.getTornadoColliderRadius())
        {
            gameController.updateMissionObjective(MissionValues.MissionObjective.POD_INSIDE_TORNADO, 1);
        }

        // The nearest tornado is refreshed before scoring so updateScore uses this second's
        // distance.
        updateTornadotimer += Time.deltaTime;
        if (updateTornadotimer > 1)
        {
            updateTornadotimer = 0;
            updateNearTornado();
            updateScore();
        }

        updateScoretimer += Time.deltaTime;
        // Strictly greater, so with updateTime 10 a report fires on the first frame after 10 s;
        // the sound plays locally and through the RPC for others.
        if (updateScoretimer > updateTime)
        {
            updateScoretimer = 0;
            gameController.getLocalPlayer().podDataCapture(currentMaxScore);
            GetComponent<AudioSource>().Play();
            photonView.RPC("emitSound", PhotonTargets.Others);
            currentMaxScore = 0;
        }
    }

    private float nearTornadoDistance = -1;

    private void updateNearTornado()
    {
        // With an empty list the previous nearest tornado and distance stay in place.
        if (gameController.getTornados().Count == 0)
            return;
        nearTornado = null;
        nearTornadoDistance = -1;
        foreach (Tornado tor in gameController.getTornados())
        {
            if (tor == null)
                continue;

            // Only enabled real tornadoes that touch the ground can count.
            if (tor.tornadoType != Tornado.TornadoType.REAL)
                continue;

            if (tor.state != Tornado.TornadoState.ENABLED)
                continue;

            if (!tor.isTouchingGround())
                continue;

            float dis = Vector3.Distance(transform.position, tor.tornadoColumn.transform.position);
            // The first qualifying tornado or any closer one replaces the current nearest.
            if(nearTornadoDistance == -1 || dis < nearTornadoDistance)
            {
                nearTornado = tor;
                nearTornadoDistance = dis;
            }
        }
    }

    void OnGUI()
    {
        // Drawn only by the owner after activation, while the snapshot camera is down and a local
        // player exists.
        if (photonView.isMine && activated && !gameController.snapshotScript.isCameraUp() && gameController.getLocalPlayer() != null)
        {
            float dis = Vector3.Distance(gameController.getLocalPlayer().transform.position, transform.position);
            if (dis > minIconDistance && dis < maxIconDistance)
            {
                Vector3 posV3 = gameController.getLocalPlayer().mainCamera.WorldToScreenPoint(center.position);
                // A positive z means the point is in front of the camera; GUI y runs downward, so
                // screen y is flipped and the icon centered.
                if (posV3.z > 0)
                    GUI.DrawTexture(new Rect(posV3.x - iconSize * 0.5f, Screen.height - posV3.y - iconSize * 0.5f, iconSize, iconSize), icon);
            }
        }
    }
    
    private void updateScore()
    {
        if(nearTornadoDistance != -1 && nearTornadoDistance < maxScoreDistance && nearTornado != null)
        {
            // Example: maxScore 20, maxScoreDistance 500, distance 125 gives 20 * 375 / 500 = 15.
            int newScore = Mathf.RoundToInt(maxScore *  (maxScoreDistance - nearTornadoDistance) / maxScoreDistance);
            // The category multiplier result is truncated: EF3 turns 15 into 19 (19.5), and being
            // inside turns that into 95.
            switch (nearTornado.category)
            {
                case Tornado.TornadoCategory.EF0:
                    newScore = (int)(newScore);
                    break;
                case Tornado.TornadoCategory.EF1:
                    newScore = (int)(newScore * 1.1f);
                    break;
                case Tornado.TornadoCategory.EF2:
                    newScore = (int)(newScore * 1.2f);
                    break;
                case Tornado.TornadoCategory.EF3:
                    newScore = (int)(newScore * 1.3f);
                    break;
                case Tornado.TornadoCategory.EF4:
                    newScore = (int)(newScore * 1.4f);
                    break;
                case Tornado.TornadoCategory.EF5:
                    newScore = (int)(newScore * 1.5f);
                    break;
            }

            if (insideTornado)
                newScore *= 5;

            // Only the best value in the window is kept.
            currentMaxScore = Mathf.Max(newScore, currentMaxScore);
            
        }
    }

    void OnTriggerEnter(Collider other)
    {
        // Entering sets this pod as the player's interaction target and leaving clears it to null.
        if (other.gameObject.layer == LayerMask.NameToLayer("Player"))
        {
            if(other.GetComponent<Player>() != null)
                other.GetComponent<Player>().setInteractPod(this);
        }
       
    }

    void OnTriggerExit(Collider other)
    {
        if (other.gameObject.layer == LayerMask.NameToLayer("Player"))
        {
            if (other.GetComponent<Player>() != null)
                other.GetComponent<Player>().setInteractPod(null);
        }
    }

    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        // The reader takes position then rotation, so the write order must stay the same.
        if (stream.isWriting)
        {
            stream.SendNext(transform.position);

            stream.SendNext(transform.rotation);
        }
        else
        {
            networkTransformPosition = (Vector3)stream.ReceiveNext();
            networkTransformRotation = (Quaternion)stream.ReceiveNext();

            if (firstTake)
            {
                firstTake = false;
                transform.position = networkTransformPosition;
                transform.rotation = networkTransformRotation;
                
            }
        }
    }
}

/*
 * Fades a rain-wall particle material according to the local player's distance from its tornado
 * and tints it gray from the scene fog. It hides the wall gradually when another active tornado is
 * closer and lies in roughly the same direction. Start takes the full alpha from the material's
 * original tint and derives distance bounds from the tornado's hail distance. Update computes
 * color and alpha and then calls one of two fade routines, which share wallHidden and
 * wallAlphaTimer.
 */
using UnityEngine;

public class TornadoRainWall : MonoBehaviour
{
    public Tornado tornado;
    private GameController gameController;
    private ParticleSystemRenderer rainWallParticleRender;

    private float currentAlpha;

    private Color adjustedFogColor;

    /// <summary>
    /// These defaults are replaced in Start.
    /// </summary>
    private float minDistance = 500;
    private float maxDistance = 1000;
    private float distanceMultiplier = 2;
    private float maxAlpha = 0.5f;
    private float minAlpha = 0.25f;
    private float alphaMultiplier = 2;

    private bool wallHidden;
    private float wallAlphaTimer;
    private float wallAlphaTime = 5f;

    // Use this for initialization
    void Start ()
    {
        gameController = GameController.Instance;
        rainWallParticleRender = GetComponent<ParticleSystem>().GetComponent<ParticleSystemRenderer>();
        Color originalColor = rainWallParticleRender.material.GetColor("_TintColor");
        maxAlpha = currentAlpha = originalColor.a;
        minAlpha = 0;

        // Example: maxHailDistance 200 gives a full-alpha distance of 400 and a zero-alpha
        // distance of 50.
        maxDistance = tornado.maxHailDistance * 2;
        minDistance = tornado.maxHailDistance * 0.25f;

        distanceMultiplier = maxDistance/ minDistance;

        if(minAlpha == 0)
        {
            alphaMultiplier = 1;
        }else
        {
            alphaMultiplier = distanceMultiplier / (maxAlpha / minAlpha);
        }
        
    }
	
	// Update is called once per frame
	void Update ()
    {
        if(gameController.getLocalPlayer() == null)
        {
            return;
        }

        float distance = Vector3.Distance(gameController.getLocalPlayer().transform.position, tornado.tornadoColumn.transform.position);


        adjustedFogColor = RenderSettings.fogColor;

        // A red channel above 0.6 scales all channels down by the same factor. A gray is then
        // taken from the lowest channel minus 0.2, floored at 0. Example: fog (0.5, 0.5, 0.7)
        // gives gray 0.3.
        if(adjustedFogColor.r > 0.6f)
        {
            float st = adjustedFogColor.r / 0.6f;
            adjustedFogColor = new Color(adjustedFogColor.r / st, adjustedFogColor.g / st, adjustedFogColor.b / st);
        }

        float lowestColor = Mathf.Min(adjustedFogColor.r, adjustedFogColor.g, adjustedFogColor.b);
        adjustedFogColor = new Color(Mathf.Max(0, lowestColor-0.2f), Mathf.Max(0, lowestColor - 0.2f), Mathf.Max(0, lowestColor - 0.2f));




            // Between the bounds alpha is distance * maxAlpha / maxDistance. With maxAlpha 0.5 and
            // maxDistance 400, 200 gives 0.25. Just above minDistance (50) it starts at 0.0625,
            // not 0.
            if (distance > maxDistance)
            {
                currentAlpha = maxAlpha;
            }
            else if (distance < minDistance)
            {
                currentAlpha = minAlpha;
            }
            else
            {
                currentAlpha = Mathf.Max(minAlpha, Mathf.Min(maxAlpha, distance * maxAlpha / maxDistance));
            }

        // The wall can only hide when its tornado is more than 10% farther than the closest active
        // one.
        if(gameController.closerActiveTornado != null && distance > gameController.closerActiveTornadoDistance * 1.1f)
        {
            Vector3 direction = Vector3.zero;

            if (gameController.getLocalPlayer() != null)
                direction = gameController.getLocalPlayer().transform.position;
            else if (gameController.getLocalTornadoController() != null)
                direction = gameController.getLocalTornadoController().transform.position;

            // Under 50 degrees between the player's directions to the closer tornado and to this
            // wall means the closer tornado is in front, so the wall fades out.
            float angle = Vector3.Angle(gameController.closerActiveTornado.tornadoColumn.transform.position - direction, transform.position - direction);
            if (angle < 50)
            {
                rainWallInvisible();
            }
            else
            {
                rainWallVisible();
            }

        }
        else
        {
            rainWallVisible();
        }
    }

    /// <summary>
    /// After being hidden, alpha rises from 0 to currentAlpha over wallAlphaTime (5 s). The timer
    /// is shared with rainWallInvisible and reset only when a fade completes, so reversing mid-fade
    /// starts from the elapsed time.
    /// </summary>
    private void rainWallVisible()
    {
        if(wallHidden)
        {
            wallAlphaTimer += Time.deltaTime;
            adjustedFogColor.a = Mathf.Lerp(0, currentAlpha, Mathf.Min(1,wallAlphaTimer / wallAlphaTime));

            if (wallAlphaTimer > wallAlphaTime)
            {
                wallAlphaTimer = 0;
                wallHidden = false;
            }
        }
        else
        {
            adjustedFogColor.a = currentAlpha;
        }

        rainWallParticleRender.material.SetColor("_TintColor", adjustedFogColor);
    }

    /// <summary>
    /// Mirror of rainWallVisible: fades from currentAlpha to 0 over the same time, then holds at 0.
    /// </summary>
    private void rainWallInvisible()
    {
        if (!wallHidden)
        {
            wallAlphaTimer += Time.deltaTime;
            adjustedFogColor.a = Mathf.Lerp(currentAlpha, 0, Mathf.Min(1,wallAlphaTimer / wallAlphaTime));

            if (wallAlphaTimer > wallAlphaTime)
            {
                wallAlphaTimer = 0;
                wallHidden = true;
            }
        }
        else
        {
            adjustedFogColor.a = 0;
        }

        rainWallParticleRender.material.SetColor("_TintColor", adjustedFogColor);
    }

}

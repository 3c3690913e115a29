/*
 * Makes random lightning around a tornado and plays thunder for it. updateLightnings runs from
 * Start and then reschedules itself. When the storm amount is at least 0.4, it picks a random
 * point near the tornado and passes it to calculateLightningStrike. That method places Source and
 * Destination and decides with a downward raycast whether the bolt reaches the ground. It then
 * triggers the bolt, hands the strike to the tornado's RPC, or parks both points inside the cloud.
 * The cloud light and a distance-delayed sound follow. CreateLightningBolt feeds the two positions
 * into the base bolt.
 */
using UnityEngine;
using DigitalRuby.ThunderAndLightning;

public class Thunderstorm : LightningBoltPrefabScriptBase
{
    
	public Tornado tornado;
	public GameObject cloudLight;
	public GameObject explosionObject;

	public AudioSource audioSource;
	public AudioClip[] LightningStrikeAudioClips;
	public AudioClip[] StrongAudioClips;
	public AudioClip[] WeakAudioClips;

    public LayerMask lightningLayerMask;

    [Header("Start/end")]
    
    [Tooltip("The source game object, can be null")]
    public GameObject Source;
    
    [Tooltip("The destination game object, can be null")]
    public GameObject Destination;

	[Tooltip("X, Y and Z for variance from the start point. Use positive values.")]
	public Vector3 StartVariance;
	
	[Tooltip("X, Y and Z for variance from the end point. Use positive values.")]
	public Vector3 EndVariance;
	
	private bool isLightningStrike = false;

	private float minThunderstormLightsValue = 0.4f;
	private float minThunderstormLightningsValue = 0.6f;

	protected override void Start ()
    {
		base.Start ();
		
		updateLightnings ();
	}
	
	private void updateLightnings ()
	{
		if (GameController.Instance.getLocalPlayer() != null)
		{
			Camera = GameController.Instance.getLocalPlayer().mainCamera;
		}

		isLightningStrike = false;
		if (Camera != null && tornado.currentThunderstormAmount >= minThunderstormLightsValue)
		{
			int distance = UnityEngine.Random.Range (0, 600);
			// A random direction on every side of the tornado.
			Vector2 horizontalPosition = (new Vector2 (tornado.transform.position.x, tornado.transform.position.z)) + (new Vector2 (UnityEngine.Random.Range (-1f, 1f), UnityEngine.Random.Range (-1f, 1f)).normalized * distance);
			float terrainHeight = Terrain.activeTerrain.SampleHeight (new Vector3 (horizontalPosition.x, 0f, horizontalPosition.y)) + Terrain.activeTerrain.transform.position.y;

			// The end height lies between 20 below the sampled terrain and 50 below the Source
			// object's current height.
			float verticalPosition = UnityEngine.Random.Range (terrainHeight - 20.0f, Source.transform.position.y - 50);

			calculateLightningStrike (horizontalPosition, verticalPosition, false);
		}

		// The next call comes after a random delay that shrinks as the storm grows. An amount of
		// 0.5 gives min(3, 2) = 2, so 6 to 20 seconds. An amount of 0.2 or 0 gives 3, so 9 to 30
		// seconds.
		float minUpdateTime = tornado.currentThunderstormAmount > 0.0f ? Mathf.Min (3.0f, 1.0f / tornado.currentThunderstormAmount) : 3.0f;
		Invoke ("updateLightnings", UnityEngine.Random.Range (3.0f * minUpdateTime, 10.0f * minUpdateTime));
	}

	public void calculateLightningStrike (Vector2 horizontalPosition, float verticalPosition, bool sendByMaster)
	{
		if (Camera == null)
			return;
		
		Source.transform.position = new Vector3 (horizontalPosition.x, tornado.columnStartYPosition, horizontalPosition.y);
		Destination.transform.position = new Vector3 (horizontalPosition.x, verticalPosition, horizontalPosition.y);

		bool foundHit = false;

		// A strike sent by the master was decided there and comes down on every client; others
		// need a strong storm, pass a random roll against the amount, and lie within 2000 units
		// of the camera.
		if (sendByMaster || (tornado.currentThunderstormAmount >= minThunderstormLightningsValue && UnityEngine.Random.value < tornado.currentThunderstormAmount && (Destination.transform.position - Camera.transform.position).magnitude < 2000.0f))
		{
			foundHit = true;

			RaycastHit hit = new RaycastHit();
			// Source and Destination share x and z, so this casts straight down. Its length is the
			// height between them, so it only hits layers in lightningLayerMask above the end
			// point.
			if (Physics.Raycast (Source.transform.position, Destination.transform.position - Source.transform.position, out hit, Source.transform.position.y - Destination.transform.position.y, lightningLayerMask))
			{
				if (sendByMaster)
				{
					Instantiate (explosionObject, hit.point, Quaternion.identity);
				
					verticalPosition = hit.point.y;
					Destination.transform.position = new Vector3 (horizontalPosition.x, verticalPosition, horizontalPosition.y);
					isLightningStrike = true;
				}
				else
				{
					// The master client forwards the strike through the tornado and returns here.
					// No bolt, light or sound comes from this call.
					if (PhotonNetwork.isMasterClient)
					{
						tornado.lightningStrikeRPC (horizontalPosition, verticalPosition);
						return;
					}

					// A hit on a client that is not the master stops the bolt 10 units above the
					// hit point and counts it as a weak bolt for sound.
					verticalPosition = hit.point.y + 10.0f;
					isLightningStrike = false;
					Destination.transform.position = new Vector3 (horizontalPosition.x, verticalPosition, horizontalPosition.y);
				}
			}
		}

		if (foundHit)
		{
			this.Trigger ();
		}
		else
		{
			// With no hit, both points move to the same spot inside the cloud, 1 unit apart.
			// Trigger is not called, so only the cloud light and thunder follow.
			Source.transform.position = new Vector3 (horizontalPosition.x, UnityEngine.Random.Range (tornado.columnStartYPosition, tornado.columnStartYPosition * 2.0f), horizontalPosition.y);
			Destination.transform.position = new Vector3 (horizontalPosition.x, Source.transform.position.y - 1.0f, horizontalPosition.y);
		}

		cloudLight.SetActive (true);
		Invoke ("turnOffCloudLight", DurationRange.Minimum);

		if (GameController.Instance.getLocalPlayer() != null)
		{
			// Thunder is delayed one second per 1000 units between the bolt's end and the local
			// player. For example, 1500 units gives 1.5 seconds.
			float timeDelay = ((Destination.transform.position - GameController.Instance.getLocalPlayer().transform.position).magnitude) / 1000.0f;
			Invoke ("playLightningSound", timeDelay);
		}
	}

	private void turnOffCloudLight ()
	{
		cloudLight.SetActive (false);
	}

	private void playLightningSound ()
	{
		// The clip set is chosen when the sound plays. It depends on isLightningStrike and on the
		// storm amount at that moment, with 0.6 separating strong from weak thunder.
		if (isLightningStrike)
			audioSource.PlayOneShot (LightningStrikeAudioClips[UnityEngine.Random.Range (0, LightningStrikeAudioClips.Length)]);
		else if (tornado.currentThunderstormAmount >= minThunderstormLightningsValue)
			audioSource.PlayOneShot (StrongAudioClips[UnityEngine.Random.Range (0, StrongAudioClips.Length)]);
		else
			audioSource.PlayOneShot (WeakAudioClips[UnityEngine.Random.Range (0, WeakAudioClips.Length)]);
	}

    public override void CreateLightningBolt(LightningBoltParameters parameters)
    {
        // The Source and Destination positions replace the bolt's start and end when those objects
        // are set. The variances are always copied in.
        parameters.Start = (Source == null ? parameters.Start : Source.transform.position);
        parameters.End = (Destination == null ? parameters.End : Destination.transform.position);
        parameters.StartVariance = StartVariance;
        parameters.EndVariance = EndVariance;
        base.CreateLightningBolt(parameters);
    }
}

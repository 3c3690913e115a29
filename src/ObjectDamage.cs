/*
 * Gives a physics object collision sounds and health. OnCollisionEnter passes each collision to
 * ProcessContact. After a throttle check, ProcessContact adds the local-space relative velocity
 * for each non-wheel contact and calls processSound. processSound takes the summed velocity's
 * magnitude as impact speed, plays a weak or strong clip by band, then subtracts that speed from
 * health. Falling below zero spawns deathInstanciate and destroys the object. The clip sets come
 * from GameController by objectDamageType.
 */
using UnityEngine;

public class ObjectDamage : MonoBehaviour {

    public StaticTornadoObject.ObjectDamageType objectDamageType;

    public float maxHealth = 1000f;
    public GameObject deathInstanciate;
    private AudioSource colAudio;

    /// <summary>
    /// Empty arrays let the Length checks skip playback when no clip set is assigned.
    /// </summary>
    private AudioClip[] weakDamageAudioClips = new AudioClip[0];
    private AudioClip[] strongDamageAudioClips = new AudioClip[0];
    private float minDamage = 10f;
    /// <summary>
    /// Impact-speed bands: above middleDamage and below greatDamage plays a weak clip; above
    /// greatDamage plays a strong one.
    /// </summary>
    public float middleDamage = 5f;
    public float greatDamage = 100f;

    /// <summary>
    /// Base gap in seconds between accepted collisions; intervalRand jitters it.
    /// </summary>
    private float interval = 1f;
    private float intervalRand = 0.4f;

    private float lastTime;
    private float impactSpeed;
    private Vector3 sumImpactVelocity;
    private Vector3 localImpactVelocity;
    private bool canProcessCollisions = true;

    /// <summary>
    /// Overwritten with maxHealth in Start.
    /// </summary>
    private float health = 1000f;

    // Use this for initialization
    void Start () {
        // With the default middleDamage of 5, impacts under 2.5 make no sound and do no damage.
        minDamage = middleDamage * 0.5f;
        health = maxHealth;
        colAudio = gameObject.GetComponent<AudioSource>();
        if (colAudio == null)
        {
            colAudio = gameObject.AddComponent<AudioSource>();
        }
        // Fully 3D sound that fades linearly to silence at 300 units.
        colAudio.maxDistance = 300f;
        colAudio.spatialBlend = 1f;
        colAudio.rolloffMode = AudioRolloffMode.Linear;

        // NONE or no GameController leaves clip arrays empty, so no sound plays.
        if (objectDamageType != StaticTornadoObject.ObjectDamageType.NONE && GameController.Instance != null)
        {
            switch (objectDamageType)
            {
                case StaticTornadoObject.ObjectDamageType.METAL:
                    strongDamageAudioClips = GameController.Instance.damageMetalStrongAudioClips;
                    weakDamageAudioClips = GameController.Instance.damageMetalWeakAudioClips;
                    break;
                case StaticTornadoObject.ObjectDamageType.WOOD:
                    strongDamageAudioClips = GameController.Instance.damageWoodStrongAudioClips;
                    weakDamageAudioClips = GameController.Instance.damageWoodWeakAudioClips;
                    break;
                case StaticTornadoObject.ObjectDamageType.SOFT:
                    strongDamageAudioClips = GameController.Instance.damageSoftStrongAudioClips;
                    weakDamageAudioClips = GameController.Instance.damageSoftWeakAudioClips;
                    break;
                case StaticTornadoObject.ObjectDamageType.GENERIC:
                    strongDamageAudioClips = GameController.Instance.damageGenericStrongAudioClips;
                    weakDamageAudioClips = GameController.Instance.damageGenericWeakAudioClips;
                    break;
                case StaticTornadoObject.ObjectDamageType.BARREL:
                    strongDamageAudioClips = GameController.Instance.damageBarrelStrongAudioClips;
                    weakDamageAudioClips = GameController.Instance.damageBarrelWeakAudioClips;
                    break;
                case StaticTornadoObject.ObjectDamageType.CAR:
                    strongDamageAudioClips = GameController.Instance.damageCarStrongAudioClips;
                    weakDamageAudioClips = GameController.Instance.damageCarWeakAudioClips;
                    break;
            }
        }
	}

    void OnCollisionEnter(Collision collision)
    {
        ProcessContact(collision);
    }

    void ProcessContact(Collision col)
    {
        // Collisions inside the throttle window are ignored entirely, adding nothing to the sum.
        canProcessCollisions = Time.time - lastTime >= interval;
        if (!canProcessCollisions)
        {
            return;
        }
        
        foreach (ContactPoint cp in col.contacts)
        {
            Collider otherCol = cp.otherCollider;
            Collider ownCol = cp.thisCollider;

            // Contacts with a collider on this object's own Rigidbody are skipped, as are wheel
            // colliders on either side.
            if (otherCol == null || otherCol.attachedRigidbody != gameObject.GetComponent<Rigidbody>())
            {
                if (otherCol.GetType() == typeof(WheelCollider) || ownCol.GetType() == typeof(WheelCollider))
                {
                    continue;
                }
                else
                {
                    // Each contact adds the collision's velocity once.
                    sumImpactVelocity += transform.InverseTransformDirection(col.relativeVelocity);
                    processSound();
                }
            }
        }
    }

    private void processSound()
    {
        // While a clip plays, contacts still add to the sum but no damage is applied until a later
        // call finds the source free.
        if (colAudio == null || colAudio.isPlaying)
        {
            return;
        }

        colAudio.pitch = UnityEngine.Random.Range(0.5f, 1.75f);
        colAudio.loop = false;

        if (canProcessCollisions)
        {
            localImpactVelocity = sumImpactVelocity;
            sumImpactVelocity = Vector3.zero;
            // The next collision is accepted after interval plus a jitter of -0.4 to 0.4, so 0.6
            // to 1.4 seconds later.
            lastTime = Time.time + interval * UnityEngine.Random.Range(-intervalRand, intervalRand);
        }
        else
        {
            localImpactVelocity = Vector3.zero;
        }
        
        // calculate imnpact speed 
        impactSpeed = localImpactVelocity.magnitude;
        // Speeds from minDamage up to middleDamage play nothing but still reach the damage step
        // below.
        if (impactSpeed < minDamage) {
            return; // no damage? no sound!
        }

        // An impact of exactly greatDamage matches neither band, so it plays no clip.
        if (weakDamageAudioClips.Length > 0 && impactSpeed > middleDamage && impactSpeed < greatDamage) {
            colAudio.volume = 0.4f;
            colAudio.clip = weakDamageAudioClips[UnityEngine.Random.Range(0, weakDamageAudioClips.Length)];
            colAudio.Play();
        }
        else if (strongDamageAudioClips.Length > 0 && impactSpeed > greatDamage) {
            colAudio.volume = 0.7f;
            colAudio.clip = strongDamageAudioClips[UnityEngine.Random.Range(0, strongDamageAudioClips.Length)];
            colAudio.Play();
        }

        if(GameController.Instance != null && GameController.Instance.getLocalPlayer() != null && GameController.Instance.getLocalPlayer().isReducedVolume()) {
            // Halves whichever volume a band set when the local player has reduced volume.
            colAudio.volume = colAudio.volume * 0.5f;
        }

        // A maxHealth of zero or less makes the object indestructible while keeping its sounds.
        if (maxHealth <= 0) return;

        health -= impactSpeed;

        // Health must go below zero: with maxHealth 1000 and hits of 300, the fourth hit leaves
        // -200 and destroys it.
        if (health < 0.0f)
        {
            if(deathInstanciate != null)
                Instantiate(deathInstanciate, transform.position, Quaternion.identity);
            Destroy(this.gameObject);
        }
    }
}

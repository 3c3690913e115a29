/*
 * Keeps a scene object still until a tornado reaches it, then makes it a physics body.
 * enterTornado records the tornado and schedules activatePhysic after a random whole-second delay.
 * activatePhysic either replaces the object with a fresh copy of its named static prefab and
 * activates that copy, or it adds and configures a Rigidbody. On the first activation it also
 * plays effects and sound, toggles linked objects and gives an impulse toward the tornado. It then
 * starts deletingRigidbody, which removes the Rigidbody once the object rests outside the tornado
 * and later destroys the object. Separately, collisions with a Player damage that player by the
 * summed relative velocity.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StaticTornadoObject : MonoBehaviour
{
    public enum ObjectEnterTornadoType { NONE, SPARKS, WOOD, METAL }
    public enum ObjectDamageType { NONE, WOOD, METAL, SOFT, GENERIC, BARREL, CAR }
    /// <summary>
    /// The mass class selects the range that assignMass draws staticMass from.
    /// </summary>
    public enum ObjectMass { EXTRA_LIGHT, LIGHT, MEDIUM, HEAVY, EXTRA_HEAVY }

    [HideInInspector]
    public Tornado attachedTornado;

    public ObjectEnterTornadoType objectEnterTornadoType;
    public ObjectDamageType objectDamageType;
    public ObjectMass objectMassType = ObjectMass.MEDIUM;

    /// <summary>
    /// Counts one-second checks in deletingRigidbody, so a value of 10 means ten slow checks in a
    /// row.
    /// </summary>
    float deleteRigidBodyTime = 10.0f;
    float deleteTimer = 0.0f;

    private Rigidbody rigidBody;

    private bool isInsideTornado = false;
    /// <summary>
    /// Stays empty until updateAudioClips fills it, so an object of type NONE plays no sound on
    /// activation.
    /// </summary>
    private AudioClip[] enterTornadoAudioClips = new AudioClip[] { };

    public GameObject[] enterTornadoEnableObjects;
    public GameObject[] enterTornadoInstanciateObjects;
    public GameObject[] enterTornadoDisableObjects;
    public GameObject[] enterTornadoDestroyObjects;

    /// <summary>
    /// Set at the end of the first activatePhysic, so the effects, sound and impulse block runs
    /// only once per object.
    /// </summary>
    bool activated = false;

    [HideInInspector]
    public float staticMass = 50;

    float shakeSpeed = 50;
    float shakeAmount = 0.1f;
    bool isShaking = false;
    Vector3 startingShakingPos;

    /// <summary>
    /// Set from the object's name in Start and used as the key for GameController's static prefab
    /// lookup.
    /// </summary>
    public string staticPrefab;
    /// <summary>
    /// True on copies created by activatePhysic, which stops those copies from being swapped for a
    /// prefab again.
    /// </summary>
    public bool isInstanciatedPrefab = false;

    private void Start()
    {
        updatePrefabName();
        startingShakingPos = transform.position;
        assignMass();
    }

    /// <summary>
    /// Removes the instance suffix from the name, so "Barn (2)" and "Barn(Clone)" both become
    /// "Barn". The " (" case is tested first so that the space before the bracket is dropped as
    /// well.
    /// </summary>
    private void updatePrefabName()
    {
        string updatedName = gameObject.name;

        if (updatedName.Contains(" ("))
        {
            updatedName = updatedName.Substring(0, updatedName.IndexOf(" ("));
        }
        else if (updatedName.Contains("("))
        {
            updatedName = updatedName.Substring(0, updatedName.IndexOf("("));
        }

        staticPrefab = updatedName;
    }

    /// <summary>
    /// Each call draws a new mass. For MEDIUM the value lands between 151 and 250, and float
    /// Random.Range includes both ends. The default case covers any value outside the enum.
    /// </summary>
    public void assignMass()
    {
        switch (objectMassType)
        {
            case ObjectMass.EXTRA_LIGHT:
                staticMass = UnityEngine.Random.Range(15f, 35f);
                break;
            case ObjectMass.LIGHT:
                staticMass = UnityEngine.Random.Range(65f, 100f);
                break;
            case ObjectMass.MEDIUM:
                staticMass = UnityEngine.Random.Range(151f, 250f);
                break;
            case ObjectMass.HEAVY:
                staticMass = UnityEngine.Random.Range(301f, 400f);
                break;
            case ObjectMass.EXTRA_HEAVY:
            default:
                staticMass = UnityEngine.Random.Range(500f, 800f);
                break;
        }
    }

    public float getMass()
    {
        return staticMass;
    }

    /// <summary>
    /// Besides picking clips, this adds an ObjectDamage with the object's damage type when one is
    /// missing. The clip arrays are shared from GameController.
    /// </summary>
    private void updateAudioClips()
    {
        if (objectDamageType != ObjectDamageType.NONE && GetComponent<ObjectDamage>() == null)
        {
            ObjectDamage objectDamage = gameObject.AddComponent<ObjectDamage>();
            objectDamage.objectDamageType = objectDamageType;
            objectDamage.maxHealth = 0;
        }

        if (objectEnterTornadoType != ObjectEnterTornadoType.NONE)
        {
            switch (objectEnterTornadoType)
            {
                case ObjectEnterTornadoType.SPARKS:
                    enterTornadoAudioClips = GameController.Instance.enterTornadoSparksAudioClips;
                    break;
                case ObjectEnterTornadoType.METAL:
                    enterTornadoAudioClips = GameController.Instance.enterTornadoMetalAudioClips;
                    break;

                case ObjectEnterTornadoType.WOOD:
                    enterTornadoAudioClips = GameController.Instance.enterTornadoWoodAudioClips;
                    break;
            }
        }
    }

    /// <summary>
    /// The SPARKS power flash spawns only while isInsideTornado is true, and exitTornado clears
    /// that flag.
    /// </summary>
    private void instanciateEnterTornadoParticle()
    {
        if (objectEnterTornadoType != ObjectEnterTornadoType.NONE)
        {
            switch (objectEnterTornadoType)
            {
                case ObjectEnterTornadoType.SPARKS:
                    if (GameController.Instance.enterTornadoSparksParticle != null)
                    {
                        Instantiate(GameController.Instance.enterTornadoSparksParticle, transform.position, Quaternion.identity);
                    }

                    if (isInsideTornado && GameController.Instance.enterTornadoPowerFlash != null)
                    {
                        Instantiate(GameController.Instance.enterTornadoPowerFlash, transform.position, Quaternion.identity);
                    }
                    break;
                case ObjectEnterTornadoType.METAL:
                    if (GameController.Instance.enterTornadoMetalParticle != null)
                    {
                        Instantiate(GameController.Instance.enterTornadoMetalParticle, transform.position, Quaternion.identity);
                    }
                    break;
                case ObjectEnterTornadoType.WOOD:
                    if (GameController.Instance.enterTornadoWoodParticle != null)
                    {
                        Instantiate(GameController.Instance.enterTornadoWoodParticle, transform.position, Quaternion.identity);
                    }
                    break;
            }
        }
    }
    void OnCollisionEnter(Collision collision)
    {
        ProcessContact(collision);
    }

    /// <summary>
    /// Only collisions with a Player deal damage. Contacts with this object's own Rigidbody, with
    /// colliders that have no Rigidbody, or with a WheelCollider on either side add nothing. A car
    /// touching only with its wheels therefore gets damage(0).
    /// </summary>
    void ProcessContact(Collision col)
    {
        if (col.gameObject.GetComponent<Player>() != null)
        {
            Vector3 totalForce = Vector3.zero;
            Vector3 totalForceCar = Vector3.zero;

            foreach (ContactPoint contact in col.contacts)
            {
                Collider collider = contact.otherCollider;
                Collider thisCollider = contact.thisCollider;

                if (collider.attachedRigidbody != null && collider.attachedRigidbody != GetComponent<Rigidbody>() && collider.GetType() != typeof(WheelCollider) && thisCollider.GetType() != typeof(WheelCollider))
                {
                    // Each counted contact adds the collision's velocity once: with three counted
                    // contacts of velocity v, totalForceCar has a magnitude of 3|v|.
                    totalForce += col.relativeVelocity;
                }
            }
            // InverseTransformDirection only rotates the vector and ignores scale, so the
            // magnitude passed to damage equals that of totalForce.
            totalForceCar = transform.InverseTransformDirection(totalForce);

            col.gameObject.GetComponent<Player>().damage(totalForceCar.magnitude);
        }
    }

    public void enterWeakTornado(Tornado tornado)
    {

    }
    /// <summary>
    /// Repeated calls while the object is inside are ignored until exitTornado clears
    /// isInsideTornado. The integer Random.Range(0, 10) delays activation by a whole 0 to 9
    /// seconds.
    /// </summary>
    public void enterTornado(Tornado tornado)
    {
        if (tornado != null && !isInsideTornado)
        {
            attachedTornado = tornado;
            isInsideTornado = true;

            Invoke("activatePhysic", Random.Range(0, 10));
        }
    }

    /// <summary>
    /// This can run more than once. Later calls skip the activated block but still unfreeze the
    /// body, restore gravity, reapply the mass and restart the cleanup coroutine.
    /// </summary>
    public void activatePhysic()
    {
        foreach (GameObject go in enterTornadoDisableObjects)
        {
            // Objects being hidden are also removed from the tornado's camera targets.
            if (go != null)
            {
                if (attachedTornado != null)
                {
                    attachedTornado.cameraTargets.Remove(go);
                }

                go.SetActive(false);
            }
        }

        // When a matching static prefab exists and this object is not already such a copy, a new
        // copy takes its place with the same parent, position, scale and rotation. This object is
        // then destroyed and nothing below runs.
        if (staticPrefab != null && staticPrefab.Length > 0 && !isInstanciatedPrefab && GameController.Instance.haveStaticPrefab(staticPrefab))
        {
            GameObject go = Instantiate(GameController.Instance.getStaticPrefab(staticPrefab), transform.parent);
            go.transform.position = transform.position;
            go.transform.localScale = transform.localScale;
            go.transform.eulerAngles = transform.eulerAngles;
            go.isStatic = false;

            if (go.GetComponent<StaticTornadoTree>() != null)
            {
                go.GetComponent<StaticTornadoTree>().uprootTree();
            }
            else if(go.GetComponent<StaticTornadoObject>() != null) {
                // Marking the copy keeps its own activatePhysic call from swapping it for yet
                // another copy.
                go.GetComponent<StaticTornadoObject>().isInstanciatedPrefab = true;
                go.GetComponent<StaticTornadoObject>().attachedTornado = attachedTornado;
                go.GetComponent<StaticTornadoObject>().assignMass();
                go.GetComponent<StaticTornadoObject>().activatePhysic();
            }

            Destroy(gameObject);

            return;
        }

        // Stops a running cleanup and cancels every pending Invoke on this component, such as a
        // scheduled activatePhysic or destroyObject, before the object becomes physical again.
        isShaking = false;
        deleteTimer = 0;
        StopCoroutine("deletingRigidbody");
        CancelInvoke();

        rigidBody = GetComponent<Rigidbody>();

        if (rigidBody == null)
        {
            rigidBody = gameObject.AddComponent<Rigidbody>();
        }
        // The mass is set before the impulse below, which scales with it.
        updateRigibodyMass();

        if (!activated)
        {
            // A name containing FuelPump_0 counts as a gas station exploding. Because this sits
            // inside the activated block, it counts only once per object.
            if (gameObject.name.Contains("FuelPump_0"))
            {
                GameController.Instance.explodeGasStation();
                GameController.Instance.updateMissionObjective(MissionValues.MissionObjective.EXPLODE_GAS_STATION, GameController.Instance.blownUpGasStations);
            }

            updateAudioClips();
            instanciateEnterTornadoParticle();

            if (GetComponent<PositionBounds>() == null)
            {
                gameObject.AddComponent<PositionBounds>();
            }

            if (enterTornadoAudioClips.Length > 0)
            {
                // The integer Random.Range excludes its upper bound, so any index from 0 to Length
                // - 1 can be picked.
                AudioClip audioClip = enterTornadoAudioClips[Random.Range(0, enterTornadoAudioClips.Length)];

                AudioSource audioSource = gameObject.GetComponent<AudioSource>();

                if (audioSource == null)
                {
                    audioSource = gameObject.AddComponent<AudioSource>();
                }

                audioSource.rolloffMode = AudioRolloffMode.Linear;
                audioSource.pitch = UnityEngine.Random.Range(0.5f, 1.75f);
                audioSource.maxDistance = 300;
                audioSource.spatialBlend = 1f;

                // The volume is halved when the local player has reduced volume and is full
                // otherwise, including when there is no local player.
                if (GameController.Instance.getLocalPlayer() != null && GameController.Instance.getLocalPlayer().isReducedVolume())
                {
                    audioSource.volume = 0.5f;
                }
                else
                {
                    audioSource.volume = 1;
                }

                GetComponent<AudioSource>().PlayOneShot(audioClip);
            }

            foreach (GameObject go in enterTornadoEnableObjects)
            {
                if (go != null)
                {
                    go.SetActive(true);
                    // Unparenting stops the enabled objects from following this transform as it
                    // flies or is destroyed.
                    go.transform.parent = null;
                }
            }

            foreach (GameObject go in enterTornadoDestroyObjects)
            {
                if (go != null)
                {
                    if (attachedTornado != null)
                    {
                        attachedTornado.cameraTargets.Remove(go);
                    }

                    Destroy(go);
                }
            }

            foreach (GameObject go in enterTornadoInstanciateObjects)
            {
                if (go != null)
                {
                    Instantiate(go, transform.position, Quaternion.identity);
                }
            }

            Collider collider = GetComponent<Collider>();

            if (collider == null)
            {
                collider = GetComponentInChildren<Collider>();
            }

            // A moving Rigidbody cannot use a concave MeshCollider, so the collider is switched to
            // convex first.
            if (collider != null && collider.GetType() == typeof(MeshCollider))
            {
                if (!((MeshCollider)collider).convex)
                {
                    ((MeshCollider)collider).convex = true;
                }
            }

            if (attachedTornado != null)
            {
                // The push scales with mass. The integer range gives 0 to 99, so a 200-mass object
                // gets an impulse of up to 19800, and a roll of 0 leaves it unpushed.
                float forceModifier = rigidBody.mass * UnityEngine.Random.Range(0, 100);
                Vector3 direction = (attachedTornado.centerCameraTarget.transform.position) - transform.position;
                // The normalized direction toward the tornado's center is shifted by up to 0.5 on
                // each axis, so objects scatter instead of all heading the same way.
                direction = direction.normalized + new Vector3(UnityEngine.Random.Range(-0.5f, 0.5f), UnityEngine.Random.Range(-0.5f, 0.5f), UnityEngine.Random.Range(-0.5f, 0.5f));

                if (collider != null)
                {
                    if (collider.GetType() == typeof(MeshCollider))
                    {
                        if (!((MeshCollider)collider).convex)
                        {
                            ((MeshCollider)collider).convex = true;
                        }
                    }

                    // The impulse is applied at the point on the collider's bounds nearest a spot
                    // offset from the object toward the tornado. An off-center point like this can
                    // also make the object spin.
                    rigidBody.AddForceAtPosition(direction * forceModifier, collider.ClosestPointOnBounds(transform.position + direction), ForceMode.Impulse);
                }
            }

            activated = true;
        }

        // These lines run on every call, so an object left frozen or without gravity becomes fully
        // free.
        rigidBody.constraints = RigidbodyConstraints.None;
        rigidBody.useGravity = true;
        updateRigibodyMass();

        if (GetComponent<ObjectDamage>() != null)
        {
            GetComponent<ObjectDamage>().enabled = true;
        }

        // An object nested under another StaticTornadoObject moves up to its grandparent, or to
        // the root, so it no longer moves with that parent.
        if (transform.parent != null && transform.parent.GetComponent<StaticTornadoObject>() != null)
        {
            transform.parent = transform.parent.parent != null ? transform.parent.parent : null;
        }

        // When the tornado already holds maxPhysicObjetcs camera targets or more, this object is
        // destroyed at once instead of going through the cleanup cycle.
        if (attachedTornado != null && attachedTornado.cameraTargets.Count >= attachedTornado.maxPhysicObjetcs)
        {
            attachedTornado.cameraTargets.Remove(gameObject);
            Destroy(gameObject);
        }
        else
        {
            StartCoroutine("deletingRigidbody");
        }
    }

    public void exitWeakTornado()
    {
        isShaking = false;
        StopCoroutine(shakeObject());
    }

    /// <summary>
    /// Clearing isInsideTornado lets deletingRigidbody start counting slow seconds and lets
    /// enterTornado accept a tornado again.
    /// </summary>
    public void exitTornado()
    {
        isInsideTornado = false;
        isShaking = false;
    }

    /// <summary>
    /// Checks once per second. Each check with a speed under 1 while outside the tornado adds 1 to
    /// deleteTimer, and any faster check resets it to 0. Example: nine slow checks, one fast check,
    /// then ten slow checks remove the Rigidbody on the 20th check.
    /// </summary>
    IEnumerator deletingRigidbody()
    {
        bool checkRigidBody = true;
        deleteTimer = 0;

        while (checkRigidBody)
        {
            // Leaves the loop when the Rigidbody has already been destroyed.
            if (rigidBody == null)
            {
                checkRigidBody = false;
            }
            else if (rigidBody.velocity.magnitude < 1 && !isInsideTornado)
            {
                if (attachedTornado != null)
                {
                    // The object leaves the camera targets as soon as it is slow, before its
                    // Rigidbody is removed.
                    attachedTornado.cameraTargets.Remove(this.gameObject);
                }

                deleteTimer += 1;

                if (deleteTimer >= deleteRigidBodyTime)
                {
                    Destroy(rigidBody);
                    checkRigidBody = false;
                }
            }
            else
            {
                deleteTimer = 0;
            }

            yield return new WaitForSeconds(1.0f);
        }

        if (attachedTornado != null)
        {
            attachedTornado.cameraTargets.Remove(this.gameObject);
        }

        Destroy(this.gameObject.GetComponent<AudioSource>());
        startingShakingPos = transform.position;
        // The object itself is destroyed destroyObjectTime seconds after it comes to rest, and its
        // AudioSource goes first.
        Invoke("destroyObject", GameController.Instance.destroyObjectTime);

        yield return null;
    }

    private void destroyObject()
    {
        Destroy(gameObject);
    }
    /// <summary>
    /// Every 0.1 s, offsets the object from startingShakingPos by 0 to shakeAmount on each axis,
    /// always in the positive direction. The loop ends once isShaking clears or a Rigidbody exists.
    /// </summary>
    IEnumerator shakeObject()
    {

        while (isShaking && gameObject.GetComponent<Rigidbody>() == null)
        {
            transform.position = new Vector3(startingShakingPos.x + UnityEngine.Random.Range(0f, shakeAmount), startingShakingPos.y + UnityEngine.Random.Range(0f, shakeAmount), startingShakingPos.z + UnityEngine.Random.Range(0f, shakeAmount));
            yield return new WaitForSeconds(0.1f);
        }

        yield return null;
    }

    /// <summary>
    /// Does nothing until activatePhysic has set rigidBody.
    /// </summary>
    void updateRigibodyMass()
    {
        if (rigidBody != null)
        {
            rigidBody.mass = staticMass;
        }
    }

    /// <summary>
    /// The stored staticMass is redrawn from the new mass class and given to the Rigidbody.
    /// </summary>
    public void changeMassType(ObjectMass newMassType)
    {
        objectMassType = newMassType;
        assignMass();
        updateRigibodyMass();
    }

    public bool isActivated()
    {
        return activated;
    }
}

/*
 * Swaps an intact object for its broken version. Start can create the broken copy ahead of time,
 * hidden and matched to this object's transform. BreakObject hides this object, shows the cached
 * copy or makes a new one, places it at this object's pose and passes life and fate to
 * InitAndTrigger. RepairObject shows the original again and destroys the copy.
 */
using UnityEngine;

public class Destructible : MonoBehaviour
{
    [Tooltip("The broken version of this object")]
    public BrokenGlass brokenVersion;
    private BrokenGlass brokenVersionInstance = null;

    [Tooltip("When this object's animation is done, you can either delete it, reset it and keep in memory or do nothing")]
    public EnumObjectFate objectFate = EnumObjectFate.DestroyWhenDone;
    Transform mTransform = null;

    [Tooltip("When checked the broken object will be instantiated at start and stored in memory. Otherwise the object will be instantiated when needed.")]
    public bool shouldCache = true;

    [Tooltip("How long the object will be stay visible")]
    public float life = 2.0f;

    void Start()
    {
        mTransform = transform;
        if (shouldCache)
        {
            if (brokenVersion)
            {
                // The copy is deactivated right after it is made, so it stays invisible until
                // BreakObject.
                brokenVersionInstance = GameObject.Instantiate(brokenVersion);
                brokenVersionInstance.gameObject.SetActive(false);
                brokenVersionInstance.transform.parent = transform.parent;
                brokenVersionInstance.transform.position = transform.position;
                brokenVersionInstance.transform.rotation = transform.rotation;
                brokenVersionInstance.transform.localScale = transform.localScale;
            }
            else
            {
                Debug.LogError("The broken version of this object  is not set.");
            }
        }
    }

    public void BreakObject()
    {
        // Deactivating this object does not change its transform, so the copy can still read it
        // below.
        gameObject.SetActive(false);

        // The copy cached at start is used when there is one; otherwise one is made now.
        if (!brokenVersionInstance)
            brokenVersionInstance = GameObject.Instantiate(brokenVersion);
        brokenVersionInstance.gameObject.SetActive(true);
        brokenVersionInstance.transform.parent = transform.parent;
        brokenVersionInstance.transform.position = transform.position;
        brokenVersionInstance.transform.rotation = transform.rotation;
        brokenVersionInstance.transform.localScale = transform.localScale;

        // This transform is the origin, so InitAndTrigger copies its position, rotation and parent
        // again; scale is only set in this method.
        brokenVersionInstance.InitAndTrigger(life, objectFate, transform);
    }

    public void RepairObject()
    {
        gameObject.SetActive(true);

        // Unity treats a destroyed object as null, so once the Destroy takes effect the next
        // BreakObject makes a new copy. This also happens after DestroyWhenDone removes the copy.
        if (brokenVersionInstance)
            Destroy(brokenVersionInstance.gameObject);
    }
}

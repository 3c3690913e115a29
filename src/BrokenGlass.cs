/*
 * Plays the break animation on a broken copy of an object, then destroys it, hides it or leaves it
 * after a set time, depending on the fate it is given. Awake caches the child Animator and this
 * Transform, so InitAndTrigger must run after Awake. InitAndTrigger copies the origin's pose and
 * parent, sets the animation bool to true and then starts the chosen cleanup.
 */
using UnityEngine;
using System.Collections;

public class BrokenGlass : MonoBehaviour
{
    private Transform mTransform = null;
    private Animator animator = null;

    [Tooltip("The name of the variable that triggers the animation")]
    public string animationVariable = "Break";

    EnumObjectFate objectFate = EnumObjectFate.DoNothing;

    float life = 5.0f;

    void Awake()
    {
        animator = GetComponentInChildren<Animator>();
        if (!animator)
            Debug.Log("Failed to get the animator");

        mTransform = GetComponent<Transform>();
    }

    public void InitAndTrigger(float life, EnumObjectFate fate, Transform origin)
    {
        // A null origin returns before anything is changed, so the animation does not start.
        if (origin == null)
            return;
        this.life = life;
        objectFate = fate;

        mTransform.position = origin.position;
        mTransform.rotation = origin.rotation;
        mTransform.parent = origin.parent;

        animator.SetBool(animationVariable, true);

        // DoNothing leaves the copy visible with its animation bool still true.
        switch (objectFate)
        {
            case EnumObjectFate.DestroyWhenDone:
                Destroy(gameObject, life);
                break;

            case EnumObjectFate.ResetAndHide:
                StartCoroutine(IEnumResetObject(life));
                break;

            case EnumObjectFate.DoNothing:
                break;

            default:
                Debug.LogWarning("Unknown branch");
                break;
        }
    }

    /// <summary>
    /// After t seconds this sets the animation bool back to false and deactivates the object, so a
    /// later InitAndTrigger sets it true from false again.
    /// </summary>
    IEnumerator IEnumResetObject(float t)
    {
        yield return new WaitForSeconds(t);

        Debug.Log("Resetting object.");
        animator.SetBool(animationVariable, false);
        gameObject.SetActive(false);
    }
}

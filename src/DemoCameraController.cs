/*
 * Moves a camera smoothly between preset transforms. NextPosition and PreviousPosition change the
 * target index, wrapping at both ends, and Update eases the camera's position and rotation toward
 * that target every frame.
 */
using UnityEngine;

public class DemoCameraController : MonoBehaviour
{
    public Transform Camera;
    public Transform[] Positions;
    public ReflectionProbe reflexionProbe;
    private int currentPosition = 0;
    public float transitionSpeed = 1.0f;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (Camera.position != Positions[currentPosition].position)
        {
            // Lerp with factor deltaTime times speed covers that fraction of the remaining gap
            // each frame, so the motion slows near the target; at speed 1 and 60 fps, about 1.7%
            // of the gap is covered per frame.
            Camera.position = Vector3.Lerp(Camera.position, Positions[currentPosition].position, Time.deltaTime * transitionSpeed);
        }
        if (Camera.rotation != Positions[currentPosition].rotation)
        {
            Camera.rotation = Quaternion.Lerp(Camera.rotation, Positions[currentPosition].rotation, Time.deltaTime * transitionSpeed);
        }
    }

    public void NextPosition()
    {
        // From the last index it wraps to 0; with 3 positions, index 2 goes to 0.
        if(currentPosition >= (Positions.Length - 1))
        {
            currentPosition = 0;
        }
        else
        {
            currentPosition += 1;
        }        
    }

    public void PreviousPosition()
    {
        // From index 0 it wraps to the last index; with 3 positions, 0 goes to 2.
        if (currentPosition <= 0)
        {
            currentPosition = (Positions.Length - 1);
        }
        else
        {
            currentPosition -= 1;
        }        
    }

    public void UpdateReflexionProbe()
    {
        // Re-renders the probe on demand, so reflections can match the new view.
        reflexionProbe.RenderProbe();
    }    
}

/*
 * Pins a map marker at a fixed world height above its parent's x/z position and controls its
 * orientation each frame. With handleRotation it keeps only the yaw, then either spins about
 * rotateAxis at rotateSpeed or holds the yaw read in Start. Otherwise it can force
 * staticEulerAngle. With both modes off, the component removes itself after placing the marker
 * once.
 */
using System;
using UnityEngine;

public class MapMarker : MonoBehaviour {

    public Vector3 staticEulerAngle;
    public Vector3 rotateAxis = Vector3.up;
    public bool handleRotation = true;
    public bool useStaticRotation = true;
    public int fixedYPosition = 200;
    private float startYAngle;
    public float rotateSpeed;

    // Use this for initialization
    void Start()
    {
        if (handleRotation)
        {
            if (rotateSpeed > 0)
            {
                // A random starting angle keeps spinning markers out of step with one another.
                transform.Rotate(rotateAxis, UnityEngine.Random.Range(0, 360));
            }
            startYAngle = transform.localEulerAngles.y;
        }

        if (fixedYPosition > 0)
        {
            // Zeroing the local position first puts the marker on its parent's x and z before the
            // height is overwritten.
            transform.localPosition = Vector3.zero;
            transform.position = new Vector3(transform.position.x, fixedYPosition, transform.position.z);
        }
        if (!handleRotation && !useStaticRotation)
        {
            Destroy(this);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (handleRotation)
        {
            // Clearing pitch and roll keeps the marker level whatever the parent's tilt.
            transform.eulerAngles = new Vector3(0, transform.eulerAngles.y, 0);
            if (rotateSpeed > 0)
            {
                transform.Rotate(rotateAxis, rotateSpeed * Time.deltaTime);
            }
            else
            {
                transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, startYAngle, transform.localEulerAngles.z);
            }
        }
        else if (useStaticRotation)
        {
            transform.eulerAngles = staticEulerAngle;
        }
        if (fixedYPosition > 0)
        {
            transform.localPosition = Vector3.zero;
            transform.position = new Vector3(transform.position.x, fixedYPosition, transform.position.z);
        }
    }
}

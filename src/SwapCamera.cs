using UnityEngine;

/// <summary>
/// Switches between the car and first-person cameras with the space key or the on-screen button.
/// </summary>
public class SwapCamera : MonoBehaviour
{
   public GameObject carCamera;
    public GameObject firstPersonCamera;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        //Allow for user input to change cameras
        if (Input.GetKeyDown("space"))
            changeCamera();
		}	

    void OnGUI()
    {
        //This draws our in-game menu.
        GUI.Box(new Rect(10, 10, 160, 90), "Menu");

        if (GUI.Button(new Rect(20, 40, 140, 30), "Change Camera"))
            changeCamera();
    }

    void changeCamera()
    {
        //Swap between the enabled states of our cameras each time this is called.
        if (this.carCamera.activeSelf)
        {

            
          
            firstPersonCamera.SetActive(true);
            this.carCamera.SetActive(false);
            
        }
        else
        {

            firstPersonCamera.SetActive(false);
            this.carCamera.SetActive(true);
        }
    }
}

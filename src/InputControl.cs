/*
 * Switches the shared input mode between mouse/keyboard and controller, based on whichever kind of
 * input arrives, and sets the cursor and UI selection to match. OnGUI reads
 * GlobalValues.Instance.inputMode and only checks for the opposite kind of input. Entering
 * controller mode hides and locks the cursor and, if nothing is selected, selects a button so
 * navigation has a starting point. Going back confines a visible cursor and clears the selection.
 */
using Rewired;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class InputControl : MonoBehaviour
{
    /// <summary>
    /// Stored in GlobalValues.Instance.inputMode, which other screens such as the map view read to
    /// choose how input behaves.
    /// </summary>
    public enum eInputState
    {
        MouseKeyboard = 0,
        Controller = 1
    }

    public InputControl()
    {

    }
    /// <summary>
    /// OnGUI can run several times per frame, once per GUI event. That is why isMouseKeyboard can
    /// rely on Event.current, which Unity only sets inside OnGUI.
    /// </summary>
    void OnGUI()
    {
        switch (GlobalValues.Instance.inputMode)
        {
            case eInputState.MouseKeyboard:
                if (isControllerInput())
                {
                    GlobalValues.Instance.inputMode = eInputState.Controller;
                    Cursor.visible = false;
                    Cursor.lockState = CursorLockMode.Locked;

                    // A selection that already exists is kept; a button is picked only when
                    // nothing is selected.
                    if (EventSystem.current.currentSelectedGameObject == null)
                    {
                        Button[] listbuttons = UnityEngine.Object.FindObjectsOfType<UnityEngine.UI.Button>();
                        foreach (var btn in listbuttons)
                        {
                            // The first Button whose name contains "Button", in the order
                            // FindObjectsOfType returns them, becomes the selection; any other
                            // buttons are skipped.
                            if (btn.name.Contains("Button"))
                            {
                                EventSystem.current.SetSelectedGameObject(btn.gameObject);
                                break;
                            }
                        }
                    }
                }
                break;
            case eInputState.Controller:
                if (isMouseKeyboard())
                {
                    GlobalValues.Instance.inputMode = eInputState.MouseKeyboard;
                    Cursor.visible = true;
                    Cursor.lockState = CursorLockMode.Confined;
                    // Clearing the selection means no button stays shown as selected while the
                    // mouse is in use.
                    EventSystem.current.SetSelectedGameObject(null);
                }
                break;
        }
    }

    private bool isMouseKeyboard()
    {
        // Any key or mouse event in the current GUI event counts, so a single key press is enough
        // to switch back.
        if (UnityEngine.Event.current.isKey
            || UnityEngine.Event.current.isMouse)
        {
            return true;
        }
        // Any nonzero mouse movement also counts, even without a click.
        if (Input.GetAxis("Mouse X") != 0
            || Input.GetAxis("Mouse Y") != 0)
        {
            return true;
        }

        return false;
    }

    private bool isControllerInput()
    {
        // Only joystick 1 buttons 0 to 19 are checked, as held state, so a button held down keeps
        // reporting controller input.
        if (Input.GetKey(KeyCode.Joystick1Button3)
            || Input.GetKey(KeyCode.Joystick1Button2)
            || Input.GetKey(KeyCode.Joystick1Button1)
            || Input.GetKey(KeyCode.Joystick1Button0)
            || Input.GetKey(KeyCode.Joystick1Button4)
            || Input.GetKey(KeyCode.Joystick1Button5)
            || Input.GetKey(KeyCode.Joystick1Button6)
            || Input.GetKey(KeyCode.Joystick1Button7)
            || Input.GetKey(KeyCode.Joystick1Button8)
            || Input.GetKey(KeyCode.Joystick1Button9)
            || Input.GetKey(KeyCode.Joystick1Button10)
            || Input.GetKey(KeyCode.Joystick1Button11)
            || Input.GetKey(KeyCode.Joystick1Button12)
            || Input.GetKey(KeyCode.Joystick1Button13)
            || Input.GetKey(KeyCode.Joystick1Button14)
            || Input.GetKey(KeyCode.Joystick1Button15)
            || Input.GetKey(KeyCode.Joystick1Button16)
            || Input.GetKey(KeyCode.Joystick1Button17)
            || Input.GetKey(KeyCode.Joystick1Button18)
            || Input.GetKey(KeyCode.Joystick1Button19)
          )
        {
            return true;
        }

        // The 0.4 dead zone on the raw stick axes stops small drift from switching modes: a
        // reading of 0.3 is ignored, while -0.5 counts.
        if (Mathf.Abs(Input.GetAxisRaw("JoystickHorizontal")) > 0.4f
           || Mathf.Abs(Input.GetAxisRaw("JoystickVertical")) > 0.4f)
        {
            return true;
        }

        return false;
    }
}

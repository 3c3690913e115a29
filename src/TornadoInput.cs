/*
 * Reads player 0's Rewired input each frame and turns it into tornado movement, column and
 * category commands, and an orbiting camera. Update does nothing while the game is paused;
 * otherwise it runs movement, column handling and camera handling in that order. Movement is
 * expressed along the camera's ground-plane axes and passed to TornadoMove. Each category change
 * is followed by TornadoMove.updateSpeed so that the deployed speed matches the new category. The
 * camera sits at the tornado's position minus a stored offset rotated by the tornado's yaw: the
 * offset's height comes from vertical look input and its depth from an eased zoom distance.
 */
using UnityEngine;
using Rewired;
using System.Collections.Generic;

public class TornadoInput : MonoBehaviour
{
    public bool MouseLookMutePitch;
    public bool MouseLookMuteYaw;
    public bool MouseLookAcceleration;
    public bool MouseLookInvert;
    /// <summary>
    /// Start and every camera frame overwrite this with the saved preference, using the same value
    /// on both axes, so an Inspector value does not last.
    /// </summary>
    public Vector2 MouseLookSensitivity = new Vector2(5, 5);
    /// <summary>
    /// GetMouseLook clamps this to 1..20 and the weight below to 0..1 each time it computes.
    /// </summary>
    public int MouseLookSmoothSteps = 10;
    public float MouseLookSmoothWeight = 0.5f;
    public float MouseLookAccelerationThreshold = 0.4f;

    /// <summary>
    /// Per-frame smoothing state for GetMouseLook; the raw-move field is not read in the shown
    /// code.
    /// </summary>
    protected Vector2 m_MouseLookSmoothMove = Vector2.zero;
    protected Vector2 m_MouseLookRawMove = Vector2.zero;
    protected List<Vector2> m_MouseLookSmoothBuffer = new List<Vector2>();
    /// <summary>
    /// The frame whose look value is cached in m_CurrentMouseLook; -1 matches no frame, so the
    /// first call always computes.
    /// </summary>
    protected int m_LastMouseLookFrame = -1;
    protected Vector2 m_CurrentMouseLook = Vector2.zero;
     
    /// <summary>
    /// Filled in Awake; both components are looked up on this same GameObject.
    /// </summary>
    private Rewired.Player rewiredPlayer;
    private TornadoMove tornadoInputMove;
    private TornadoController tornadoController;

    /// <summary>
    /// targetZoom is moved by input and kept within these bounds, and currentZoom eases toward it
    /// and becomes the camera offset's z.
    /// </summary>
    public float maxZoomDistance = 500;
    public float minZoomDistance = 100;
    private float currentZoom;
    /// <summary>
    /// The 60 is replaced in Start by minZoomDistance * 2, which is 200 with the defaults.
    /// </summary>
    private float targetZoom = 60;
    /// <summary>
    /// Subtracted from the tornado position after rotation by yaw: x is kept, y is held in [-200,
    /// -10] so the camera stays 10 to 200 units above, and z is replaced by the zoom, placing the
    /// camera that far behind.
    /// </summary>
    public Vector3 cameraOffset;

    private Vector3 lookingDirection;

    void Awake()
    {
        rewiredPlayer = ReInput.players.GetPlayer(0);
        tornadoInputMove = GetComponent<TornadoMove>();
        tornadoController = GetComponent<TornadoController>();
    }

    void Start()
    {
        // Both zoom values start equal, so there is no easing on the first frame.
        currentZoom = targetZoom = minZoomDistance * 2;
        // With no saved preference the sensitivity is 1 on both axes.
        setMouseSensitivity(PlayerPrefs.GetFloat("GameName.InputSensitivity", 1f));
        
        // Taken before any camera update, so the first frame keeps the scene's x offset and
        // derives the height from the initial camera position (then clamped).
        cameraOffset = tornadoController.transform.position - tornadoController.mainCamera.transform.position;
   

    }

    public void setMouseSensitivity(float sensitivity)
    {
        MouseLookSensitivity = new Vector2(sensitivity, sensitivity);
    }

    void Update()
    {
        // While paused no input is read, so presses made during the pause are not acted on
        // afterward.
        if (GameController.Instance.isPause)
            return;

        InputMove();
        InputColumn();
        InputCamera();
    }
    
    private void InputMove()
    {
        // Camera right and forward are flattened onto the ground plane, so the stick moves the
        // tornado relative to the view; forward is brought back to unit length, however steeply
        // the camera looks down. The sum is not normalized, so a diagonal has a magnitude above 1.
        tornadoInputMove.inputDirection(new Vector2(tornadoController.mainCamera.transform.right.x, tornadoController.mainCamera.transform.right.z) * rewiredPlayer.GetAxisRaw("Move Horizontal") +
                                        new Vector2(tornadoController.mainCamera.transform.forward.x, tornadoController.mainCamera.transform.forward.z).normalized * rewiredPlayer.GetAxisRaw("Move Vertical"));
        // The new UI state is the inverse of the current one, so one press flips it.
        if(rewiredPlayer.GetButtonDown("ToggleUI"))
        {
            GameController.Instance.toggleDebugGameUI(!GameController.Instance.isShowingUI);
        }
    }

    private void InputColumn()
    {
        // ToggleCamera lowers the category by one and Snap raises it. updateSpeed reads the
        // tornado's newCategory, so it runs right after each change.
        if(rewiredPlayer.GetButtonDown("Interact"))
        {
            tornadoController.toggleColumn();

        }

        if (rewiredPlayer.GetButtonDown("ToggleCamera"))
        {
            tornadoController.changeCategory(-1);
            tornadoInputMove.updateSpeed();
        }

        if (rewiredPlayer.GetButtonDown("Snap"))
        {
            tornadoController.changeCategory(1);
            tornadoInputMove.updateSpeed();
        }
    }

    private void InputCamera()
    {
        // Read again every frame, so a changed preference applies at once.
        setMouseSensitivity(PlayerPrefs.GetFloat("GameName.InputSensitivity", 1f));

        // Held buttons change the zoom at 200 units per second: at 60 fps about 3.3 per frame, so
        // going from 200 to 500 takes 1.5 s.
        if(rewiredPlayer.GetButton("Zoom Out"))
        {
            targetZoom = Mathf.Min(targetZoom + 200 * Time.deltaTime, maxZoomDistance);
        }
        
        if(rewiredPlayer.GetButton("Zoom In"))
        {
            targetZoom = Mathf.Max(targetZoom - 200 * Time.deltaTime, minZoomDistance);
        }

        // Only the sign of the Zoom axis is used. A positive value zooms in and a negative one
        // zooms out, both at 1000 units per second regardless of magnitude.
        if(rewiredPlayer.GetAxisRaw("Zoom") > 0)
            targetZoom = Mathf.Max(targetZoom - 1000 * Time.deltaTime, minZoomDistance);

        if (rewiredPlayer.GetAxisRaw("Zoom") < 0)
            targetZoom = Mathf.Min(targetZoom + 1000 * Time.deltaTime, maxZoomDistance);

        // A fixed 0.5 per frame halves the gap each frame (200 toward 300 gives 250, 275, 287.5),
        // so the easing rate depends on frame rate.
        currentZoom = Mathf.Lerp(currentZoom, targetZoom, 0.5f);

        float mouseX = (rewiredPlayer.GetAxisRaw("Look Horizontal"));
        float mouseY = (rewiredPlayer.GetAxisRaw("Look Vertical"));

        // Horizontal look turns the tornado itself, by sensitivity degrees per unit of axis. Only
        // its yaw is read back, so the orbit ignores any pitch or roll.
        tornadoController.transform.Rotate(0, mouseX * MouseLookSensitivity.x, 0);
        float yaw = tornadoController.transform.eulerAngles.y;
        Quaternion yawRotation = Quaternion.Euler(0, yaw, 0);

        // Subtracting look input raises the camera. Example: y -50, mouseY 2, sensitivity 1 gives
        // -52, so the camera is 52 units above. Yaw rotation leaves y unchanged.
        cameraOffset = new Vector3(cameraOffset.x,
                                  Mathf.Min(-10, Mathf.Max(-200, cameraOffset.y - mouseY * MouseLookSensitivity.y)),
                                  currentZoom);

        // The camera is placed first and then aimed, so it always faces the tornado from its new
        // position.
        tornadoController.mainCamera.transform.position = tornadoController.transform.position - yawRotation * cameraOffset;
        tornadoController.mainCamera.transform.LookAt(tornadoController.transform);
    }
    
    private Vector2 GetMouseLook()
    {
        // Returns the cached value when it was already computed this frame, so repeated calls add
        // no extra samples to the buffer.
        if (m_LastMouseLookFrame == Time.frameCount)
            return m_CurrentMouseLook;

        if (m_LastMouseLookFrame == Time.frameCount)
            return m_CurrentMouseLook;
        m_LastMouseLookFrame = Time.frameCount;

        // scale the look input by the time scale
        m_MouseLookSmoothMove.x = rewiredPlayer.GetAxisRaw("Look Horizontal") * Time.timeScale;
        m_MouseLookSmoothMove.y = rewiredPlayer.GetAxisRaw("Look Vertical") * Time.timeScale;

        // make sure inputs are sane
        MouseLookSmoothSteps = Mathf.Clamp(MouseLookSmoothSteps, 1, 20);
        MouseLookSmoothWeight = Mathf.Clamp01(MouseLookSmoothWeight);

        // list must have a min of 1 element
        while (m_MouseLookSmoothBuffer.Count > MouseLookSmoothSteps) m_MouseLookSmoothBuffer.RemoveAt(0);

        // always add current input to we average from, at least
        m_MouseLookSmoothBuffer.Add(m_MouseLookSmoothMove);

        // average all the steps we have...
        float weight = 1;
        // The buffer is trimmed to SmoothSteps before the add, so it holds up to SmoothSteps + 1
        // entries. The loop skips index 0 and uses weight 1, so it averages all but the oldest
        // entry. On the very first call the loop runs zero times and the result is zero.
        Vector2 smoothedTotal = Vector2.zero;
        float avgToDivideBy = 0;
        for (int i = m_MouseLookSmoothBuffer.Count - 1; i > 0; --i)
        {
            smoothedTotal += (m_MouseLookSmoothBuffer[i] * weight);

            avgToDivideBy += 1 * weight;
        }

        // never divide by 0
        avgToDivideBy = Mathf.Max(1, avgToDivideBy);

        m_CurrentMouseLook = (smoothedTotal / avgToDivideBy);
        m_CurrentMouseLook = vp_MathUtility.NaNSafeVector2(m_CurrentMouseLook, Vector2.zero);

        float acceleratedBy = 0;
        float absX = Mathf.Abs(m_CurrentMouseLook.x);
        float absY = Mathf.Abs(m_CurrentMouseLook.y);

        if (MouseLookAcceleration)
        {
            acceleratedBy = acceleratedBy <= MouseLookAccelerationThreshold || MouseLookAccelerationThreshold == 0 ? 0 : acceleratedBy;
        }


        // Joystick input gets five times the sensitivity (stick 0.4 at sensitivity 1 gives 2.0).
        // Other controller types use the sensitivity directly, and with no active controller the
        // value is not scaled.
        if (rewiredPlayer.controllers.GetLastActiveController() != null)
        {
            if(rewiredPlayer.controllers.GetLastActiveController().type == ControllerType.Joystick)
            {
                m_CurrentMouseLook.x *= (MouseLookSensitivity.x * 5f + acceleratedBy)
                                       ;
                m_CurrentMouseLook.y *= (MouseLookSensitivity.y * 5f + acceleratedBy)
                                       ;
            }
            else
            {
                m_CurrentMouseLook.x *= (MouseLookSensitivity.x + acceleratedBy)
                                       ;
                m_CurrentMouseLook.y *= (MouseLookSensitivity.y + acceleratedBy)
                                       ;
            }
        }
        

        // Without invert the vertical value is negated.
        m_CurrentMouseLook.y = MouseLookInvert ? m_CurrentMouseLook.y : -m_CurrentMouseLook.y;

       
        return m_CurrentMouseLook;
    }


}

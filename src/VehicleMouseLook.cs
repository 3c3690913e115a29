using UnityEngine;
using Rewired;

public class VehicleMouseLook : MonoBehaviour
{
	private Vector2 _mouseAbsolute;
	private Vector2 _smoothMouse;

	public bool lockCursor;
	public Vector2 clampInDegrees = new Vector2(360, 180);
	public Vector2 sensitivity = new Vector2(2, 2);
	public Vector2 smoothing = new Vector2(3, 3);
    private float sensitivityMultiplier = 0.25f;
	public Vector2 targetDirection;
	public Vector2 targetCharacterDirection;

    private GameController gameController;
	public GameObject characterBody;

    private Rewired.Player rewiredPlayer;
    
    void Awake () {
        rewiredPlayer = ReInput.players.GetPlayer(0);
    }

    void Start()
	{
        gameController = GameController.Instance;

        // Set target direction for the character body to it's inital state.
        if (characterBody) {
			targetCharacterDirection = characterBody.transform.localRotation.eulerAngles;
		}

        // Load sensitivity
        setMouseSensitivity(PlayerPrefs.GetFloat("GameName.InputSensitivity", 1));
    }

    public void setMouseSensitivity(float sensitivity)
    {
        // A stored value of 1 gives 0.25 on each axis.
        this.sensitivity = new Vector2(sensitivity * sensitivityMultiplier, sensitivity * sensitivityMultiplier);
    }

    public void Reset()
	{
		_mouseAbsolute = Vector2.zero;
		_smoothMouse = Vector2.zero;
        targetDirection = Vector2.zero;
    }

	void Update()
    {
        // While paused or input is blocked, the look axes are not read and no rotation is written,
        // so the view holds still and resumes from the same angles.
        if (gameController.isPause || !gameController.allowPlayerInput())
        {
            return;
        }
        // Allow the script to clamp based on a desired target value.
        Quaternion targetOrientation = Quaternion.Euler(targetDirection);
		Quaternion targetCharacterOrientation = Quaternion.Euler(targetCharacterDirection);

        // Get raw mouse input for a cleaner reading on more sensitive mice.
        Vector2 mouseDelta = new Vector2(rewiredPlayer.GetAxisRaw("Look Horizontal"), rewiredPlayer.GetAxisRaw("Look Vertical"));
        float multiplier = 1;
        var lastActiveController = rewiredPlayer.controllers.GetLastActiveController();
        if (lastActiveController != null && lastActiveController.type == ControllerType.Joystick)
        {
            multiplier = 5f;
        }
        // Scaled by smoothing here and lerped by 1/smoothing below. With saved sensitivity 1 and
        // smoothing 3, the first frame moves 0.25 per raw unit, and a joystick moves five times
        // that.
        mouseDelta = Vector2.Scale(mouseDelta, new Vector2(sensitivity.x * smoothing.x * multiplier, sensitivity.y * smoothing.y * multiplier));

		// Interpolate mouse movement over time to apply smoothing delta.
		_smoothMouse.x = Mathf.Lerp (_smoothMouse.x, mouseDelta.x, 1f / smoothing.x);
		_smoothMouse.y = Mathf.Lerp (_smoothMouse.y, mouseDelta.y, 1f / smoothing.y);

		// Find the absolute mouse movement value from point zero.
		_mouseAbsolute += _smoothMouse;
		
		// Clamp and apply the local x value first, so as not to be affected by world transforms.
		if (clampInDegrees.x < 360)
			_mouseAbsolute.x = Mathf.Clamp(_mouseAbsolute.x, -clampInDegrees.x*0.5f, clampInDegrees.x*0.5f);
		
		// Then clamp and apply the global y value.
		if (clampInDegrees.y < 360)
			_mouseAbsolute.y = Mathf.Clamp(_mouseAbsolute.y, -clampInDegrees.y*0.5f, clampInDegrees.y*0.5f);
        	
		// Quaternion order matters: pitch is applied about the target orientation's right axis,
		// then the target orientation itself.
		transform.localRotation = Quaternion.AngleAxis(-_mouseAbsolute.y, targetOrientation * Vector3.right);
		transform.localRotation *= targetOrientation;
		
		// If there's a character body that acts as a parent to the camera
		if (characterBody) {
            Quaternion xRotation = Quaternion.AngleAxis(_mouseAbsolute.x, characterBody.transform.up);
            // The body's local rotation is rebuilt each frame from its Start-time facing, so
            // rotation set elsewhere is overwritten.
            characterBody.transform.localRotation = xRotation;
            characterBody.transform.localRotation *= targetCharacterOrientation;

        } else {
            // Without a body, yaw turns the camera about world up, expressed in its local space.
            Quaternion xRotation = Quaternion.AngleAxis(_mouseAbsolute.x, transform.InverseTransformDirection (Vector3.up));
            transform.localRotation *= xRotation;

		}
	}
}

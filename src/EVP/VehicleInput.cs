/*
 * Turns player 0's Rewired input into vehicle commands for the car on the same object. Update
 * handles one-shot button presses: lights, siren, horn, turn signals, the radio, UI overlays,
 * quick-chat selection, and arming a reset. FixedUpdate reads the steer, handbrake and throttle
 * axes each physics step. If the engine is off, holding throttle or brake starts it; if it is
 * running, the axes go through updateVehicleControl. updateVehicleControl maps forward/reverse to
 * throttle and brake, writes them to the VehicleController, and applies any reset armed in Update.
 * Both loops do nothing while the game is paused or player input is disallowed.
 */
using UnityEngine;
using Rewired;

namespace EVP
{
public class VehicleInput : MonoBehaviour
{
	public enum ThrottleAndBrakeInput		{ SingleAxis, SeparateAxes }

	public bool continuousForwardAndReverse = true;


	//---------------------------------------------------------------------
	// Unity inputs
	public ThrottleAndBrakeInput throttleAndBrakeInput = ThrottleAndBrakeInput.SingleAxis;
	/// <summary>
	/// These strings are passed to the Rewired player as action names, not to Unity's Input
	/// manager; throttleAndBrakeAxis is read only in SingleAxis mode, throttleAxis and brakeAxis
	/// only in SeparateAxes mode.
	/// </summary>
	public string steerAxis = "Horizontal";
	public string throttleAndBrakeAxis = "Vertical";
	public string throttleAxis = "Fire2";
	public string brakeAxis = "Fire3";
	public string handbrakeAxis = "Jump";
	/// <summary>
	/// Read with GetButtonDown, so holding it arms one reset, not one per frame.
	/// </summary>
	public string resetVehicleKey = "Reset";

	private VehicleController target;
	private CarTornado car;
	private GameController gameController;

	/// <summary>
	/// Seconds that throttle or brake has been held while the engine is off; FixedUpdate clears it
	/// on release or once the engine start is requested.
	/// </summary>
	private float startEngineTimer;

	void Awake()
	{
		// Done in Awake so the player exists before Update or FixedUpdate read from it.
		rewiredPlayer = ReInput.players.GetPlayer(0);
	}

	void OnEnable()
	{
		gameController = GameController.Instance;

		// Components are cached once and kept across disable/enable; Update and FixedUpdate both
		// bail out while target is missing.
		if(target == null)
			target = GetComponent<VehicleController>();

		if(car == null)
			car = GetComponent<CarTornado>();
	}
	
	void Update()
	{
		if(target == null)
			return;

		if(gameController.isPause || !gameController.allowPlayerInput())
			return;

		// Only sets a flag; the reset runs in updateVehicleControl during a physics step.
		if(rewiredPlayer.GetButtonDown(resetVehicleKey))
			m_doReset = true;


		if (rewiredPlayer.GetButtonDown("ToggleCarLight"))
			car.toggleLightRPC();

		if(rewiredPlayer.GetButtonDown("ToggleSirenLight"))
			car.toggleSirenRPC();

		// With the FM radio disabled, only the radio's keys and its controls overlay are skipped.
		bool radioEnabled = GlobalValues.Instance.carFMRadioEnabled();

		if(radioEnabled && rewiredPlayer.GetButtonDown("ChangeStation-"))
			car.radioPlayer.changeTrack(CarRadioPlayer.SeekDirection.Backward);

		if(radioEnabled && rewiredPlayer.GetButtonDown("ChangeStation+"))
			car.radioPlayer.changeTrack(CarRadioPlayer.SeekDirection.Forward);

		if(radioEnabled && rewiredPlayer.GetAxisRaw("RadioVolume") > 0f)
			car.radioPlayer.setRadioVolumeUp();

		if(radioEnabled && rewiredPlayer.GetAxisRaw("RadioVolume") < 0f)
			car.radioPlayer.setRadioVolumeDown();	

		if(radioEnabled && rewiredPlayer.GetButtonDown("RadioVolumeUp"))
			car.radioPlayer.setRadioVolumeUp();	

		if(radioEnabled && rewiredPlayer.GetButtonDown("RadioVolumeDown"))
			car.radioPlayer.setRadioVolumeDown();
		
		if(rewiredPlayer.GetButtonDown("ToggleUI"))
			GameController.Instance.toggleDebugGameUI(!GameController.Instance.isShowingUI);
			
		
		if (rewiredPlayer.GetButtonDown("CarHorn"))
			car.useHornRPC();

		// Both signals are checked before either alone, so pressing one while holding the other
		// sends 1; otherwise a left press while right is held would fall through and send 0.
		if(rewiredPlayer.GetButton("CarLeftTurnSignal") && rewiredPlayer.GetButtonDown("CarRightTurnSignal"))
			car.useTurnSignalsRPC(1);
		else if(rewiredPlayer.GetButtonDown("CarLeftTurnSignal") && rewiredPlayer.GetButton("CarRightTurnSignal"))
			car.useTurnSignalsRPC(1);
		else if(rewiredPlayer.GetButtonDown("CarLeftTurnSignal"))
			car.useTurnSignalsRPC(0);
		else if(rewiredPlayer.GetButtonDown("CarRightTurnSignal"))
			car.useTurnSignalsRPC(2);

		if(rewiredPlayer.GetButtonDown("ShowCarCommands"))
			GameController.Instance.showCarCommandsControls();

		if(radioEnabled && rewiredPlayer.GetButtonDown("ShowCarFMRadioControls"))
			GameController.Instance.showCarFMRadioControls();

		// Hides the overlay only when one overlay button is released while the other is not held,
		// so switching overlays without letting go keeps it shown.
		if(rewiredPlayer.GetButtonUp("ShowCarCommands") && !rewiredPlayer.GetButton("ShowCarFMRadioControls") || rewiredPlayer.GetButtonUp("ShowCarFMRadioControls") && !rewiredPlayer.GetButton("ShowCarCommands"))
			GameController.Instance.hideCarControls();


		if(rewiredPlayer.GetButtonDown("QuickChat1"))
			GameController.Instance.selectCarControl(1);

		if(rewiredPlayer.GetButtonDown("QuickChat2"))
			GameController.Instance.selectCarControl(2);

		if(rewiredPlayer.GetButtonDown("QuickChat3"))
			GameController.Instance.selectCarControl(3);

		if(rewiredPlayer.GetButtonDown("QuickChat4"))
			GameController.Instance.selectCarControl(4);

		if(rewiredPlayer.GetButtonDown("QuickChat5"))
			GameController.Instance.selectCarControl(5);

		if(radioEnabled && rewiredPlayer.GetButtonDown("ToggleFMRadioMode"))
			car.radioPlayer.toggleRadioMode();
	}
	
	private Rewired.Player rewiredPlayer;
	void FixedUpdate()
	{
		if(target == null)
			return;

		if(gameController.isPause || !gameController.allowPlayerInput())
			return;

		float steerInput = 0.0f, handbrakeInput = 0.0f;
		float forwardInput = 0.0f, reverseInput = 0.0f;


		// Steering is clamped before the wind force is added at the engine-on step, so the value
		// handed on can leave [-1, 1].
		steerInput = Mathf.Clamp(rewiredPlayer.GetAxis(steerAxis), -1.0f, 1.0f);
		handbrakeInput = Mathf.Clamp01(rewiredPlayer.GetAxis(handbrakeAxis));


		if(!GameController.Instance.isPause && gameController.allowPlayerInput())
		if(throttleAndBrakeInput == ThrottleAndBrakeInput.SeparateAxes)
		{
			forwardInput = Mathf.Clamp01(rewiredPlayer.GetAxis(throttleAxis));
			reverseInput = Mathf.Clamp01(rewiredPlayer.GetAxis(brakeAxis));
		}
		else
		{
			// One axis feeds both values: +0.6 gives forward 0.6, reverse 0; -0.4 gives forward 0,
			// reverse 0.4.
			forwardInput = Mathf.Clamp01(rewiredPlayer.GetAxis(throttleAndBrakeAxis));
			reverseInput = Mathf.Clamp01(-rewiredPlayer.GetAxis(throttleAndBrakeAxis));
		}
		
		
		if(car.isEngineStarted)
		{
			steerInput += car.gustsOfWindForce;

			updateVehicleControl(steerInput, handbrakeInput, forwardInput, reverseInput);
		}
		else
		{
			if(forwardInput > 0 || reverseInput > 0)
			{
				// Time.deltaTime in FixedUpdate is the fixed step, so the timer counts physics
				// time; the start request fires on the first step after 0.5 s of continuous hold.
				if(startEngineTimer < 0.5f)
					startEngineTimer += Time.deltaTime;
				else
				{
					startEngineTimer = 0;
					car.toggleEngineRPC(true);
				}
			}
			else if(startEngineTimer > 0)
			{
				// Releasing both pedals before 0.5 s discards the progress, so short taps never
				// start the engine.
				startEngineTimer = 0;
			}
		}
	}


	/// <summary>
	/// Update the Vehicle Controller attached with the player input values
	/// </summary>
	public void updateVehicleControl(float steerInput, float handbrakeInput, float forwardInput, float reverseInput)
	{
		if(target == null)
			return;

		float throttleInput = 0, brakeInput = 0;

		if(continuousForwardAndReverse)
		{
			float minSpeed = 0.1f;
			float minInput = 0.1f;

			// Above 0.1 forward speed, reverse acts as a brake: speed 5 with reverse 0.8 gives
			// brake 0.8, throttle 0.
			if(target.speed > minSpeed)
			{
				throttleInput = forwardInput;
				brakeInput = reverseInput;
			}
			else
			{
				// Near standstill or moving backward, reverse drives backward: speed 0.05 with
				// reverse 0.8 gives throttle -0.8. If both inputs are at most 0.1, both outputs
				// stay 0.
				if(reverseInput > minInput)
				{
					throttleInput = -reverseInput;
					brakeInput = 0;
				}
				else if(forwardInput > minInput)
				{
					// Moving backward faster than 0.1, forward brakes instead: speed -3 with
					// forward 0.5 gives brake 0.5.
					if(target.speed < -minSpeed)
					{
						throttleInput = 0;
						brakeInput = forwardInput;
					}
					else
					{
						throttleInput = forwardInput;
						brakeInput = 0;
					}
				}
			}
		}
		else
		{
			bool reverse = false;

			if(!reverse)
			{
				throttleInput = forwardInput;
				brakeInput = reverseInput;
			}
			else
			{
				throttleInput = -reverseInput;
				brakeInput = 0.0f;
			}
		}



		// Flat tires halve steering, throttle and brake; the handbrake is left at full strength.
		if(car.hasFlatTires)
		{
			steerInput*= 0.5f;
			throttleInput*= 0.5f;
			brakeInput*= 0.5f;
		}


		// update the vehicle controller
		target.steerInput = steerInput;
		target.throttleInput = throttleInput;
		target.brakeInput = brakeInput;
		target.handbrakeInput = handbrakeInput;

		// reset the vehicle
		if(m_doReset)
		{
			// Cleared only after ResetVehicle runs; FixedUpdate calls this method only while the
			// engine is started, so until then an armed reset stays pending.
			target.ResetVehicle();
			m_doReset = false;
		}
	}

	private bool m_doReset = false;
}		// VehicleInput

}	// namespace EVP

// Stand-in for the car asset's CarController: the state that src's Inputs and Smoke read and write, an engine whose
// revs follow the throttle (the "Vertical" axis) while the vehicle is active, and the asset's parts (src's Inputs and
// Smoke, set by the scene) run each frame through their Main(CarController), as the asset runs them.
using System;
using UnityEngine;

public class CarController : MonoBehaviour
{
	[Serializable]
	public class Engine
	{
		public float currentRpm;
		public float minRpm = 800f;
		public float maxRpm = 7000f;
	}

	public bool vehicleIsActive = true;
	public bool awd;
	public bool abs;
	public bool brake;
	public float brakeTorque;
	public float maxBrakeTorque = 3000f;
	public Engine engine = new Engine();
	public object[] parts = new object[0];

	void Update()
	{
		if (vehicleIsActive)
			engine.currentRpm = Mathf.Lerp(engine.minRpm, engine.maxRpm, Mathf.Abs(Input.GetAxis("Vertical")));
		foreach (object part in parts)
			part.GetType().GetMethod("Main", new[] { typeof(CarController) }).Invoke(part, new object[] { this });
	}
}

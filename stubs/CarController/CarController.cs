// Stand-in for the car asset's CarController: the state that src's Inputs and Smoke read and write.
using System;
using UnityEngine;

public class CarController : MonoBehaviour
{
	[Serializable]
	public class Engine
	{
		public float currentRpm;
		public float maxRpm = 7000f;
	}

	public bool vehicleIsActive = true;
	public bool awd;
	public bool abs;
	public bool brake;
	public float brakeTorque;
	public float maxBrakeTorque = 3000f;
	public Engine engine = new Engine();
}

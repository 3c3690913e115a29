// Stand-in for EVP's VehicleAudio (with this project's additions): simulates the gear and engine rpm from the VehicleController's speed and throttle and sets the engine sound's pitch from them (nothing sounds); a remote copy (localPhoton false) takes its values from outside.
using System;
using UnityEngine;

namespace EVP
{
	public class VehicleAudio : MonoBehaviour
	{
		[Serializable]
		public class Engine
		{
			public AudioSource audioSource;
			public float idleRpm = 800f;
			public float maxRpm = 6000f;
			public float idlePitch = 0.6f;
			public float maxPitch = 1.8f;
			public int gears = 5;
			public float gearSpeed = 8f;
		}

		[Serializable]
		public class Wheels
		{
			public AudioSource skidAudioSource;
			public AudioSource offroadAudioSource;
		}

		public Engine engine = new Engine();
		public Wheels wheels = new Wheels();

		public bool localPhoton = true;
		public bool lowerPitch;
		public float lowerPitchMultiplier = 0.5f;

		public float simulatedEngineRpm;
		public int simulatedGear;

		private void Update()
		{
			if (!localPhoton)
				return;
			VehicleController vehicle = GetComponent<VehicleController>();
			if (vehicle == null)
				return;

			float speed = Mathf.Abs(vehicle.speed);
			if (vehicle.engineStopped)
			{
				simulatedGear = 0;
				simulatedEngineRpm = 0f;
			}
			else
			{
				if (vehicle.speed < -0.5f || (vehicle.throttleInput < -0.01f && vehicle.speed < 0.5f))
					simulatedGear = -1;
				else if (speed < 0.5f && vehicle.throttleInput <= 0.01f)
					simulatedGear = 0;
				else
					simulatedGear = Mathf.Clamp(1 + (int)(speed / engine.gearSpeed), 1, engine.gears);

				float gearBase = simulatedGear > 0 ? (simulatedGear - 1) * engine.gearSpeed : 0f;
				float ratio = Mathf.Clamp01((speed - gearBase) / engine.gearSpeed);
				simulatedEngineRpm = Mathf.Lerp(engine.idleRpm, engine.maxRpm, Mathf.Max(ratio, Mathf.Abs(vehicle.throttleInput) * (simulatedGear == 0 ? 1f : 0f)));
			}

			if (engine.audioSource != null)
			{
				float pitch = Mathf.Lerp(engine.idlePitch, engine.maxPitch, Mathf.InverseLerp(engine.idleRpm, engine.maxRpm, simulatedEngineRpm));
				engine.audioSource.pitch = lowerPitch ? pitch * lowerPitchMultiplier : pitch;
			}
		}
	}
}

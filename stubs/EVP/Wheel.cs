// Stand-in for EVP's Wheel: one wheel of a VehicleController, with what it does (steer, drive, brake).
using System;
using UnityEngine;

namespace EVP
{
	[Serializable]
	public class Wheel
	{
		public WheelCollider wheelCollider;
		public Transform wheelTransform;
		public bool steer;
		public bool drive;
		public bool brake = true;
	}
}

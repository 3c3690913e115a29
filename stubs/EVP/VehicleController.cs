// Stand-in for EVP's VehicleController (with this project's additions): plain driving of the Rigidbody; wheels hold it on the ground (terrain height, or 0) and report the load each bears (more on the front wheels when braking, on the outer wheels when turning), throttle drives it along its forward (not when stuck in mud, which holds the wheels), brakes slow it, steering turns it about up and the tires' grip stops sideways sliding, as far as the grip allows; collisions report impacts. Stand-in extras: the ground under the wheels is hardGround on a collider of the "Road" layer, else softGround (the terrain's earth).
using UnityEngine;

namespace EVP
{
	/// <summary>
	/// This stub moves the Rigidbody straight from the inputs and the terrain height, and reads
	/// each wheel's WheelCollider only for its position in the load split, whereas EVP simulates
	/// each wheel's suspension and tire forces through its WheelCollider.
	/// </summary>
	public class VehicleController : MonoBehaviour
	{
		public enum UpdateRate
		{
			OnUpdate,
			OnFixedUpdate,
			Disabled
		}

		public enum PositionMode
		{
			Accurate,
			Fast
		}

		public delegate void OnImpact();

		private const float wheelbase = 2.5f;
		private const float rollingResistance = 0.3f;
		private const float suspensionTime = 0.2f;
		private const float maxLateralAcceleration = 8f;
		private const float track = 1.8f;
		private const float centerOfMassHeight = 0.9f;

		private float longitudinalAcceleration;
		private float lateralAcceleration;

		public Wheel[] wheels = new Wheel[0];
		public float groundOffset = 0.5f;
		public float maxSpeedForward = 27.78f;
		public float maxSpeedReverse = 12f;
		public float maxDriveAcceleration = 4f;
		public float maxBrakeAcceleration = 8f;
		public float maxSteerAngle = 35f;
		public UpdateRate wheelUpdateRate = UpdateRate.OnUpdate;
		public PositionMode wheelPositionMode = PositionMode.Accurate;
		public GroundMaterial hardGround = new GroundMaterial();
		public GroundMaterial softGround = new GroundMaterial { surfaceType = GroundMaterial.SurfaceType.Soft };

		public float steerInput;
		public float throttleInput;
		public float brakeInput;
		public float handbrakeInput;

		public OnImpact onImpact;

		public float speed;
		public bool isStuckInMud;
		public bool isWrecked;
		public bool hasFuel = true;
		public bool engineStopped;

		public float steerAngle { get; private set; }
		public bool isGrounded { get; private set; }
		public Vector3 localImpactPosition { get; private set; }
		public Vector3 localImpactVelocity { get; private set; }

		private WheelData[] data = new WheelData[0];

		public WheelData[] wheelData
		{
			get
			{
				if (data.Length != wheels.Length)
				{
					data = new WheelData[wheels.Length];
					for (int i = 0; i < data.Length; i++)
						data[i] = new WheelData();
				}
				return data;
			}
		}

		private Rigidbody cachedRigidbody
		{
			get { return GetComponent<Rigidbody>(); }
		}

		/// <summary>
		/// Here the material depends only on one raycast down from the car against the "Road"
		/// layer, while EVP looks it up from the physic material of the ground the wheels touch.
		/// </summary>
		public GroundMaterial getGroundMaterial()
		{
			if (!isGrounded)
				return null;
			return Physics.Raycast(transform.position + Vector3.up, Vector3.down, groundOffset + 2f, LayerMask.GetMask("Road")) ? hardGround : softGround;
		}

		private float groundHeight(Vector3 position)
		{
			Terrain terrain = Terrain.activeTerrain;
			if (terrain == null)
				return 0f;
			return terrain.SampleHeight(position) + terrain.transform.position.y;
		}

		private bool anyWheel(System.Predicate<Wheel> test)
		{
			if (wheels.Length == 0)
				return true;
			foreach (Wheel wheel in wheels)
			{
				if (wheel != null && test(wheel))
					return true;
			}
			return false;
		}

		private void FixedUpdate()
		{
			Rigidbody body = cachedRigidbody;
			if (body == null || body.isKinematic)
				return;

			float dt = Time.fixedDeltaTime;
			Vector3 velocity = body.velocity;
			Vector3 position = transform.position;
			float ground = groundHeight(position) + groundOffset;
			isGrounded = position.y <= ground + 0.05f;

			float load = 0f;
			if (isGrounded)
			{
				float impact = velocity.y < 0f ? -velocity.y / suspensionTime : 0f;
				load = body.mass * (-Physics.gravity.y + impact);
				if (velocity.y <= 0f)
				{
					transform.position = new Vector3(position.x, ground, position.z);
					velocity.y = 0f;
				}
				if (body.useGravity)
					velocity.y -= Physics.gravity.y * dt;
			}

			steerAngle = Mathf.Clamp(steerInput, -1f, 1f) * maxSteerAngle;
			float forwardSpeed = Vector3.Dot(velocity, transform.forward);
			float sidewaysSpeed = Vector3.Dot(velocity, transform.right);
			float startSpeed = forwardSpeed;

			if (isGrounded)
			{
				float throttle = Mathf.Clamp(throttleInput, -1f, 1f);
				bool canDrive = hasFuel && !engineStopped && !isWrecked && !isStuckInMud && anyWheel(w => w.drive);
				if (canDrive && throttle != 0f)
				{
					float limit = throttle > 0f ? maxSpeedForward : maxSpeedReverse;
					float target = Mathf.Sign(throttle) * limit;
					if (forwardSpeed * Mathf.Sign(throttle) < limit)
						forwardSpeed = Mathf.MoveTowards(forwardSpeed, target, Mathf.Abs(throttle) * maxDriveAcceleration * dt);
				}

				// the mud holds a stuck car's wheels
				if (isStuckInMud)
					forwardSpeed = 0f;

				float braking = Mathf.Clamp01(handbrakeInput);
				if (anyWheel(w => w.brake))
					braking = Mathf.Max(braking, Mathf.Clamp01(brakeInput));
				forwardSpeed = Mathf.MoveTowards(forwardSpeed, 0f, (braking * maxBrakeAcceleration + rollingResistance) * dt);

				float yawRate = 0f;
				if (steerAngle != 0f && anyWheel(w => w.steer))
				{
					yawRate = forwardSpeed * Mathf.Tan(steerAngle * Mathf.Deg2Rad) / wheelbase;
					if (Mathf.Abs(forwardSpeed) > 0.01f)
						yawRate = Mathf.Clamp(yawRate, -maxLateralAcceleration / Mathf.Abs(forwardSpeed), maxLateralAcceleration / Mathf.Abs(forwardSpeed));
					float yaw = yawRate * Mathf.Rad2Deg * dt;
					transform.rotation = Quaternion.AngleAxis(yaw, Vector3.up) * transform.rotation;
				}

				sidewaysSpeed = Mathf.MoveTowards(sidewaysSpeed, 0f, maxLateralAcceleration * dt);
				longitudinalAcceleration = (forwardSpeed - startSpeed) / dt;
				lateralAcceleration = forwardSpeed * yawRate;
				velocity = transform.forward * forwardSpeed + transform.right * sidewaysSpeed + Vector3.up * velocity.y;
			}
			else
			{
				longitudinalAcceleration = 0f;
				lateralAcceleration = 0f;
			}

			// each wheel bears its share of the load, shifted to the front when braking and to the outside when turning
			WheelData[] wd = wheelData;
			for (int i = 0; i < wd.Length; i++)
			{
				wd[i].grounded = isGrounded;
				WheelHit hit = new WheelHit();
				if (isGrounded)
				{
					Vector3 local = wheels[i] != null && wheels[i].wheelCollider != null ? transform.InverseTransformPoint(wheels[i].wheelCollider.transform.position) : Vector3.zero;
					float transfer = -Mathf.Sign(local.z) * longitudinalAcceleration / wheelbase - Mathf.Sign(local.x) * lateralAcceleration / track;
					hit.force = Mathf.Max(0f, load / wd.Length + body.mass * centerOfMassHeight * transfer * 0.5f);
				}
				wd[i].hit = hit;
			}

			body.velocity = velocity;
			speed = forwardSpeed;
		}

		private void OnCollisionEnter(Collision collision)
		{
			Vector3 point = collision.contacts.Length > 0 ? collision.contacts[0].point : collision.transform.position;
			localImpactPosition = transform.InverseTransformPoint(point);
			localImpactVelocity = transform.InverseTransformDirection(collision.relativeVelocity);
			if (onImpact != null)
				onImpact();
		}

		public void ResetVehicle()
		{
			Vector3 position = transform.position;
			transform.rotation = Quaternion.Euler(0f, transform.eulerAngles.y, 0f);
			transform.position = new Vector3(position.x, groundHeight(position) + groundOffset, position.z);
			Rigidbody body = cachedRigidbody;
			if (body != null)
			{
				body.velocity = Vector3.zero;
				body.angularVelocity = Vector3.zero;
			}
			speed = 0f;
		}
	}
}

// Stand-in for EVP's VehicleDamage: while enabled, collisions harder than a threshold add damage (0 to 1) to the colliders, meshes and nodes; Repair() takes it back to none over repairTime seconds.
using UnityEngine;

namespace EVP
{
	public class VehicleDamage : MonoBehaviour
	{
		public float minImpactSpeed = 2f;
		public float damageFactor = 0.02f;
		public float repairTime = 2f;

		public float colliderDamage;
		public float meshDamage;
		public float nodeDamage;

		public bool isRepairing { get; private set; }

		private void OnCollisionEnter(Collision collision)
		{
			if (!enabled || isRepairing)
				return;
			float impactSpeed = collision.relativeVelocity.magnitude;
			if (impactSpeed < minImpactSpeed)
				return;
			float amount = (impactSpeed - minImpactSpeed) * damageFactor;
			colliderDamage = Mathf.Min(1f, colliderDamage + amount);
			meshDamage = Mathf.Min(1f, meshDamage + amount);
			nodeDamage = Mathf.Min(1f, nodeDamage + amount);
		}

		public void Repair()
		{
			isRepairing = true;
		}

		private void Update()
		{
			if (!isRepairing)
				return;
			float step = repairTime > 0f ? Time.deltaTime / repairTime : 1f;
			colliderDamage = Mathf.MoveTowards(colliderDamage, 0f, step);
			meshDamage = Mathf.MoveTowards(meshDamage, 0f, step);
			nodeDamage = Mathf.MoveTowards(nodeDamage, 0f, step);
			if (colliderDamage == 0f && meshDamage == 0f && nodeDamage == 0f)
				isRepairing = false;
		}
	}
}

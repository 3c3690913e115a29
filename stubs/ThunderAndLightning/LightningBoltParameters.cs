// Stand-in for ThunderAndLightning's LightningBoltParameters: where one bolt starts and ends, and how far each end may wander.
using UnityEngine;

namespace DigitalRuby.ThunderAndLightning
{
	public class LightningBoltParameters
	{
		public Vector3 Start;
		public Vector3 End;
		public Vector3 StartVariance;
		public Vector3 EndVariance;
	}
}

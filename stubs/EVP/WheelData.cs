// Stand-in for EVP's WheelData: what one wheel met in the last physics step.
using UnityEngine;

namespace EVP
{
	public class WheelData
	{
		public bool grounded;
		public WheelHit hit;
	}
}

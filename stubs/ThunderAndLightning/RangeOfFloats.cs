// Stand-in for ThunderAndLightning's RangeOfFloats: a minimum and a maximum.
using System;

namespace DigitalRuby.ThunderAndLightning
{
	[Serializable]
	public struct RangeOfFloats
	{
		public float Minimum;
		public float Maximum;
	}
}

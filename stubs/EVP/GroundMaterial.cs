// Stand-in for EVP's GroundMaterial: the kind of surface under a vehicle.
using System;

namespace EVP
{
	[Serializable]
	public class GroundMaterial
	{
		public enum SurfaceType
		{
			Hard,
			Soft
		}

		public SurfaceType surfaceType = SurfaceType.Hard;
	}
}

using UnityEngine;

namespace EVP
{

	/// <summary>
	/// lastMarksIndex starts at -1, a value no valid array index can take.
	/// </summary>
	public class TireFxData
	{
		public int                  lastMarksIndex = -1;
		public TireMarksRenderer    lastRenderer;
		public float                lastParticleTime = -1.0f;
		public float                marksDelta;
		public TireParticleEmitter  lastEmitter;
		public float				slipTime;
	}

}

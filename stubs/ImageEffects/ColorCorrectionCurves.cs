// Stand-in for Unity Standard Assets' ColorCorrectionCurves image effect: holds its saturation (nothing is drawn).
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
	public class ColorCorrectionCurves : MonoBehaviour
	{
		public float saturation = 1f;
	}
}

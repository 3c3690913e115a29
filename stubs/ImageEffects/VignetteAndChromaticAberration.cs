// Stand-in for Unity Standard Assets' VignetteAndChromaticAberration image effect: holds its chromatic aberration (nothing is drawn).
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
	public class VignetteAndChromaticAberration : MonoBehaviour
	{
		public float chromaticAberration = 0.2f;
	}
}

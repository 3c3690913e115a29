// Stand-in for Unity Standard Assets' BloomOptimized image effect: a camera component that is switched on and off (nothing is drawn).
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
	public class BloomOptimized : MonoBehaviour
	{
	}
}

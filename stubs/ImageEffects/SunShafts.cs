// Stand-in for Unity Standard Assets' SunShafts image effect: a camera component that is switched on and off (nothing is drawn).
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
	public class SunShafts : MonoBehaviour
	{
	}
}

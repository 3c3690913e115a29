// Stand-in for Unity Standard Assets' ContrastStretch image effect: a camera component that is switched on and off (nothing is drawn).
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
	public class ContrastStretch : MonoBehaviour
	{
	}
}

// Stand-in for the Pixelation asset's Pixelation camera effect: holds its block count (nothing is drawn).
using UnityEngine;

namespace Assets.Pixelation.Scripts
{
	public class Pixelation : MonoBehaviour
	{
		public float BlockCount = 128f;
	}
}

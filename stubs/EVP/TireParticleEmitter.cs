// Stand-in for EVP's TireParticleEmitter: the tire smoke and dust emitter; src only names the type.
using UnityEngine;

namespace EVP
{
	public class TireParticleEmitter : MonoBehaviour
	{
	}
}

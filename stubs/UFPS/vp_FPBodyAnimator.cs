// Stand-in for UFPS's vp_FPBodyAnimator: the body animator, holding the material used to hide the body from its own camera.
using UnityEngine;

public class vp_FPBodyAnimator : MonoBehaviour
{
	public Material InvisibleMaterial;
}

// Stand-in for UFPS's vp_FPController: the first-person character controller; src only switches it on and off.
using UnityEngine;

public class vp_FPController : MonoBehaviour
{
}

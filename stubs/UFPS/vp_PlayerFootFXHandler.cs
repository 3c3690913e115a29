// Stand-in for UFPS's vp_PlayerFootFXHandler: footstep effects; src only switches it on and off (nothing sounds).
using UnityEngine;

public class vp_PlayerFootFXHandler : MonoBehaviour
{
}

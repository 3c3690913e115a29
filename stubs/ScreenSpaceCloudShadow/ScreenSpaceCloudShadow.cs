// Stand-in for the cloud-shadow asset's ScreenSpaceCloudShadow camera effect: src only holds a reference to it.
using UnityEngine;

public class ScreenSpaceCloudShadow : MonoBehaviour
{
}

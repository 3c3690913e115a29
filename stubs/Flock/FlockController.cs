// Stand-in for the flock asset's FlockController: holds how many birds the flock has.
using UnityEngine;

public class FlockController : MonoBehaviour
{
	public int _childAmount = 250;
}

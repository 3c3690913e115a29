// Stand-in for Unity's MoveDirection: the direction of a navigation event.
namespace UnityEngine.EventSystems
{
	public enum MoveDirection
	{
		Left,
		Up,
		Right,
		Down,
		None
	}
}

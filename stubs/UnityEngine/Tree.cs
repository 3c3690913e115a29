// Stand-in for Unity's Tree: the component of a tree made with the tree creator (nothing is drawn).
namespace UnityEngine
{
	public class Tree : Component
	{
	}
}

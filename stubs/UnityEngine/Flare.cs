// Stand-in for Unity's Flare: a lens flare asset.
namespace UnityEngine
{
	public class Flare : Object
	{
	}
}

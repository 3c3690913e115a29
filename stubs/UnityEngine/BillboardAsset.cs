// Stand-in for Unity's BillboardAsset: a billboard (far tree) asset.
namespace UnityEngine
{
	public class BillboardAsset : Object
	{
	}
}

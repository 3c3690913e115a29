// Stand-in for Unity's BillboardRenderer: holds the billboard asset it would draw.
namespace UnityEngine
{
	public class BillboardRenderer : Renderer
	{
		public BillboardAsset billboard;
	}
}

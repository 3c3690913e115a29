// Stand-in for Unity's MeshFilter: holds the mesh that a MeshRenderer would draw.
namespace UnityEngine
{
	public class MeshFilter : Component
	{
		public Mesh sharedMesh;

		public Mesh mesh
		{
			get { return sharedMesh; }
			set { sharedMesh = value; }
		}
	}
}

// Stand-in for Unity's DetailPrototype: one kind of terrain detail (grass, small meshes).
namespace UnityEngine
{
	public class DetailPrototype
	{
		public GameObject prototype;
		public Texture2D prototypeTexture;
	}
}

// Stand-in for Unity's Mesh: a mesh asset (no geometry is kept; nothing is drawn).
namespace UnityEngine
{
	public class Mesh : Object
	{
	}
}

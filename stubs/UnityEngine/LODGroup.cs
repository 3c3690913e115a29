// Stand-in for Unity's LODGroup: holds its levels of detail.
namespace UnityEngine
{
	public class LODGroup : Component
	{
		[SerializeField]
		private LOD[] m_LODs = new LOD[0];

		public bool enabled = true;

		public int lodCount { get { return m_LODs.Length; } }

		public LOD[] GetLODs() { return (LOD[])m_LODs.Clone(); }

		public void SetLODs(LOD[] lods) { m_LODs = (LOD[])lods.Clone(); }
	}
}

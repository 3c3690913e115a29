// Stand-in for Unity's LineRenderer: holds the line's points and whether it closes into a loop.
namespace UnityEngine
{
	public class LineRenderer : Renderer
	{
		[SerializeField]
		private Vector3[] m_Positions = new Vector3[0];

		public bool loop;

		public int positionCount
		{
			get { return m_Positions.Length; }
			set
			{
				Vector3[] positions = new Vector3[System.Math.Max(0, value)];
				System.Array.Copy(m_Positions, positions, System.Math.Min(m_Positions.Length, positions.Length));
				m_Positions = positions;
			}
		}

		public void SetPosition(int index, Vector3 position)
		{
			Vector3[] positions = (Vector3[])m_Positions.Clone();
			positions[index] = position;
			m_Positions = positions;
		}

		public Vector3 GetPosition(int index) { return m_Positions[index]; }
	}
}

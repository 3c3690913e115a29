// Stand-in for EVP's TireMarksRenderer: keeps the last maxMarks tire marks in a ring; each mark may continue the one before it (nothing is drawn).
using UnityEngine;

namespace EVP
{
	public class TireMarksRenderer : MonoBehaviour
	{
		public struct Mark
		{
			public Vector3 position;
			public Vector3 normal;
			public float pressure;
			public float intensity;
			public float width;
			public int lastIndex;
		}

		public int maxMarks = 1024;

		private Mark[] marks;
		private int nextIndex;

		public int markCount { get; private set; }

		public Mark GetMark(int index)
		{
			return marks[index];
		}

		public int AddMark(Vector3 pos, Vector3 normal, float pressure, float intensity, float width, int lastIndex)
		{
			if (marks == null || marks.Length != Mathf.Max(1, maxMarks))
			{
				marks = new Mark[Mathf.Max(1, maxMarks)];
				nextIndex = 0;
				markCount = 0;
			}
			int index = nextIndex;
			marks[index] = new Mark
			{
				position = pos,
				normal = normal,
				pressure = pressure,
				intensity = intensity,
				width = width,
				lastIndex = lastIndex
			};
			nextIndex = (nextIndex + 1) % marks.Length;
			markCount = Mathf.Min(markCount + 1, marks.Length);
			return index;
		}
	}
}

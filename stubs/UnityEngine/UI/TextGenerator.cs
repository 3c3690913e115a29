// Stand-in for Unity's TextGenerator and UILineInfo: the lines a text is laid out in (no font metrics here, so a line ends only at a line break).
using System.Collections.Generic;

namespace UnityEngine
{
	public struct UILineInfo
	{
		public int startCharIdx;
	}

	public sealed class TextGenerator
	{
		readonly List<UILineInfo> lineList = new List<UILineInfo>();

		public IList<UILineInfo> lines
		{
			get { return lineList; }
		}

		public void Populate(string str)
		{
			lineList.Clear();
			if (string.IsNullOrEmpty(str))
			{
				return;
			}
			lineList.Add(new UILineInfo { startCharIdx = 0 });
			for (int i = 0; i < str.Length; i++)
			{
				if (str[i] == '\n')
				{
					lineList.Add(new UILineInfo { startCharIdx = i + 1 });
				}
			}
		}
	}
}

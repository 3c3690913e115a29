// Stand-in for Unity's TextAsset: a text or binary file shipped with the game (text and bytes).
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		byte[] data;

		public TextAsset() : this("")
		{
		}

		public TextAsset(string text)
		{
			data = Encoding.UTF8.GetBytes(text ?? "");
		}

		internal TextAsset(byte[] bytes, string name)
		{
			data = bytes;
			this.name = name;
		}

		public byte[] bytes
		{
			get { return (byte[])data.Clone(); }
		}

		public string text
		{
			get
			{
				int skip = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(data, skip, data.Length - skip);
			}
		}

		public override string ToString()
		{
			return text;
		}
	}
}

// Stand-in for Crosstales Radio's RadioStation: one internet radio station.
using System;

namespace Crosstales.Radio.Model
{
	[Serializable]
	public class RadioStation
	{
		public string Name = string.Empty;
		public bool UpdateDataAtPlay = true;
	}
}

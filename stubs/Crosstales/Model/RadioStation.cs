// Stand-in for Crosstales Radio's RadioStation: one internet radio station (its stream is never fetched).
using System;

namespace Crosstales.Radio.Model
{
	[Serializable]
	public class RadioStation
	{
		public string Name = string.Empty;
		public string Url = string.Empty;
		public bool UpdateDataAtPlay = true;
	}
}

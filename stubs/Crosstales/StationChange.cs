// Stand-in for Crosstales Radio's StationChange: the listener type of SimplePlayer.OnStationChange.
using Crosstales.Radio.Model;

namespace Crosstales.Radio
{
	public delegate void StationChange(RadioStation station);
}

// Stand-in for Crosstales Radio's RadioManager: the list of stations the players choose from.
using System.Collections.Generic;
using Crosstales.Radio.Model;
using UnityEngine;

namespace Crosstales.Radio
{
	public class RadioManager : MonoBehaviour
	{
		public List<RadioStation> Stations = new List<RadioStation>();
	}
}

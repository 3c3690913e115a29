// Stand-in for Unity's LayerMask: a bit mask of layers; the layer names are Unity's built-in ones (0-5) and the project's own (8 and up, the names its code asks for).
using System;

namespace UnityEngine
{
	[Serializable]
	public struct LayerMask
	{
		int m_Mask;

		static readonly string[] layerNames = BuildNames();

		static string[] BuildNames()
		{
			string[] names = new string[32];
			names[0] = "Default";
			names[1] = "TransparentFX";
			names[2] = "Ignore Raycast";
			names[4] = "Water";
			names[5] = "UI";
			names[8] = "Terrain";
			names[9] = "Road";
			names[10] = "Player";
			names[11] = "CarCollider";
			names[12] = "MinimapRoads";
			return names;
		}

		public int value { get { return m_Mask; } set { m_Mask = value; } }

		public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
		public static implicit operator LayerMask(int intVal)
		{
			LayerMask mask;
			mask.m_Mask = intVal;
			return mask;
		}

		public static int NameToLayer(string layerName)
		{
			for (int i = 0; i < 32; i++)
			{
				if (layerNames[i] != null && layerNames[i] == layerName) return i;
			}
			return -1;
		}

		public static string LayerToName(int layer)
		{
			if (layer < 0 || layer >= 32) return "";
			return layerNames[layer] ?? "";
		}

		public static int GetMask(params string[] layerNames)
		{
			int mask = 0;
			foreach (string name in layerNames)
			{
				int layer = NameToLayer(name);
				if (layer != -1) mask |= 1 << layer;
			}
			return mask;
		}
	}
}

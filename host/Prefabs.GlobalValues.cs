// The "GlobalValues" prefab that GlobalValues.Instance loads from Resources: the values holder with its inspector
// values, one child per mission carrying its MissionValues (read from resources/Missions/*.json, in name order),
// the level rewards table (resources/LevelRewards.json) and the first FM station list (resources/FMRadioStations.txt).
using System;
using System.Linq;
using UnityEngine;

namespace Host
{
	public static partial class Prefabs
	{
		[Prefab("GlobalValues")]
		static GameObject GlobalValues()
		{
			GameObject root = Make.Go("GlobalValues");
			global::GlobalValues values = root.AddComponent<global::GlobalValues>();
			values.levelRewardsTextAsset = Resources.Load<TextAsset>("LevelRewards");
			values.InitialFMRadioFile = Resources.Load<TextAsset>("FMRadioStations");

			TextAsset[] missions = Resources.LoadAll<TextAsset>("Missions").OrderBy(m => m.name, StringComparer.Ordinal).ToArray();
			values.missionsValues = new MissionValues[missions.Length];
			for (int i = 0; i < missions.Length; i++)
			{
				MissionValues mission = Make.Go(missions[i].name, root.transform).AddComponent<MissionValues>();
				JsonUtility.FromJsonOverwrite(missions[i].text, mission);
				mission.backgroundSprite = Make.Blank<Sprite>(missions[i].name);
				values.missionsValues[i] = mission;
			}
			return root;
		}
	}
}

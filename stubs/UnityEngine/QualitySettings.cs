// Stand-in for Unity's QualitySettings: the quality levels and settings hold their values.
namespace UnityEngine
{
	public static class QualitySettings
	{
		internal const int defaultLevel = 3;
		static int level = defaultLevel;

		public static string[] names = { "Very Low", "Low", "Medium", "High", "Very High", "Ultra" };

		public static int GetQualityLevel()
		{
			return level;
		}

		public static void SetQualityLevel(int index)
		{
			SetQualityLevel(index, true);
		}

		public static void SetQualityLevel(int index, bool applyExpensiveChanges)
		{
			level = Mathf.Clamp(index, 0, names.Length - 1);
		}
	}
}

// Stand-in for Unity's Light: holds its settings (nothing is lit).
namespace UnityEngine
{
	public class Light : Behaviour
	{
		public LightType type = LightType.Point;
		public Color color = Color.white;
		public float intensity = 1f;
		public float range = 10f;
		public float spotAngle = 30f;
		public LightShadows shadows = LightShadows.None;
	}
}

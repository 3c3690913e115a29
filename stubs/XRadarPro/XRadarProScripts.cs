// Stand-in for the XRadarPro asset's script namespace: src only imports Assets.XRadarPro.Scripts, so it holds one small internal type.
namespace Assets.XRadarPro.Scripts
{
	internal class XRadarProScripts
	{
	}
}

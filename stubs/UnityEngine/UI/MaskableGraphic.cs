// Stand-in for Unity's MaskableGraphic: a Graphic that a mask can clip.
namespace UnityEngine.UI
{
	public abstract class MaskableGraphic : Graphic
	{
	}
}

// Stand-in for ThunderAndLightning's LightningBoltPrefabScriptBase: Trigger() creates a bolt from its parameters; the last bolt is kept (nothing is drawn).
using UnityEngine;

namespace DigitalRuby.ThunderAndLightning
{
	public class LightningBoltPrefabScriptBase : MonoBehaviour
	{
		public Camera Camera;
		public RangeOfFloats DurationRange = new RangeOfFloats { Minimum = 0.5f, Maximum = 1f };

		public LightningBoltParameters LastBolt { get; private set; }

		protected virtual void Start()
		{
		}

		public void Trigger()
		{
			LightningBoltParameters parameters = new LightningBoltParameters();
			parameters.Start = transform.position;
			parameters.End = transform.position;
			CreateLightningBolt(parameters);
		}

		public virtual void CreateLightningBolt(LightningBoltParameters parameters)
		{
			LastBolt = parameters;
		}
	}
}

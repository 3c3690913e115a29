// Stand-in for Unity's ParticleSystem: holds its module settings (main, emission, shape, velocity and size over lifetime) and its play state; modules are structs that write through to the system. Nothing is simulated or drawn.
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		private bool m_Playing;
		private bool m_Paused;

		[SerializeField] private MinMaxCurve m_StartLifetime = 5f;
		[SerializeField] private MinMaxCurve m_StartSpeed = 5f;
		[SerializeField] private MinMaxCurve m_StartSizeX = 1f;
		[SerializeField] private MinMaxCurve m_StartSizeY = 1f;
		[SerializeField] private MinMaxGradient m_StartColor = Color.white;

		[SerializeField] private bool m_EmissionEnabled = true;
		[SerializeField] private MinMaxCurve m_RateOverTime = 10f;

		[SerializeField] private bool m_ShapeEnabled = true;
		[SerializeField] private float m_ShapeRadius = 1f;

		[SerializeField] private bool m_VelocityEnabled;
		[SerializeField] private MinMaxCurve m_VelocityX = 0f;
		[SerializeField] private MinMaxCurve m_VelocityY = 0f;
		[SerializeField] private MinMaxCurve m_VelocityZ = 0f;

		[SerializeField] private bool m_SizeEnabled;
		[SerializeField] private MinMaxCurve m_Size = 1f;

		public MainModule main { get { return new MainModule(this); } }
		public EmissionModule emission { get { return new EmissionModule(this); } }
		public ShapeModule shape { get { return new ShapeModule(this); } }
		public VelocityOverLifetimeModule velocityOverLifetime { get { return new VelocityOverLifetimeModule(this); } }
		public SizeOverLifetimeModule sizeOverLifetime { get { return new SizeOverLifetimeModule(this); } }

		public bool isPlaying { get { return m_Playing && !m_Paused; } }
		public bool isPaused { get { return m_Paused; } }
		public bool isStopped { get { return !m_Playing && !m_Paused; } }

		[System.Obsolete("Use main.startSpeed instead.")]
		public float startSpeed
		{
			get { return m_StartSpeed.constant; }
			set { m_StartSpeed = value; }
		}

		[System.Obsolete("Use main.startColor instead.")]
		public Color startColor
		{
			get { return m_StartColor.color; }
			set { m_StartColor = value; }
		}

		public void Play() { Play(true); }

		public void Play(bool withChildren)
		{
			m_Playing = true;
			m_Paused = false;
			if (withChildren)
				foreach (ParticleSystem ps in Children())
					ps.Play(false);
		}

		public void Stop() { Stop(true); }

		public void Stop(bool withChildren)
		{
			m_Playing = false;
			m_Paused = false;
			if (withChildren)
				foreach (ParticleSystem ps in Children())
					ps.Stop(false);
		}

		public void Pause() { Pause(true); }

		public void Pause(bool withChildren)
		{
			if (m_Playing)
				m_Paused = true;
			if (withChildren)
				foreach (ParticleSystem ps in Children())
					ps.Pause(false);
		}

		public void Clear() { Clear(true); }

		/// <summary>
		/// On this system itself, Clear changes nothing, because no particles are kept; only the
		/// child systems are visited. Unity's Clear removes the system's live particles.
		/// </summary>
		public void Clear(bool withChildren)
		{
			if (withChildren)
				foreach (ParticleSystem ps in Children())
					ps.Clear(false);
		}

		private ParticleSystem[] Children()
		{
			ParticleSystem[] all = GetComponentsInChildren<ParticleSystem>(true);
			return System.Array.FindAll(all, ps => ps != this);
		}

		public struct MainModule
		{
			private readonly ParticleSystem m_System;

			internal MainModule(ParticleSystem system) { m_System = system; }

			public MinMaxCurve startLifetime
			{
				get { return m_System.m_StartLifetime; }
				set { m_System.m_StartLifetime = value; }
			}

			public MinMaxCurve startSpeed
			{
				get { return m_System.m_StartSpeed; }
				set { m_System.m_StartSpeed = value; }
			}

			public MinMaxCurve startSize
			{
				get { return m_System.m_StartSizeX; }
				set { m_System.m_StartSizeX = value; }
			}

			public float startSizeXMultiplier
			{
				get { return m_System.m_StartSizeX.scalar; }
				set { m_System.m_StartSizeX.scalar = value; }
			}

			public float startSizeYMultiplier
			{
				get { return m_System.m_StartSizeY.scalar; }
				set { m_System.m_StartSizeY.scalar = value; }
			}

			public MinMaxGradient startColor
			{
				get { return m_System.m_StartColor; }
				set { m_System.m_StartColor = value; }
			}
		}

		public struct EmissionModule
		{
			private readonly ParticleSystem m_System;

			internal EmissionModule(ParticleSystem system) { m_System = system; }

			public bool enabled
			{
				get { return m_System.m_EmissionEnabled; }
				set { m_System.m_EmissionEnabled = value; }
			}

			public MinMaxCurve rateOverTime
			{
				get { return m_System.m_RateOverTime; }
				set { m_System.m_RateOverTime = value; }
			}

			[System.Obsolete("Use rateOverTime instead.")]
			public MinMaxCurve rate
			{
				get { return m_System.m_RateOverTime; }
				set { m_System.m_RateOverTime = value; }
			}
		}

		public struct ShapeModule
		{
			private readonly ParticleSystem m_System;

			internal ShapeModule(ParticleSystem system) { m_System = system; }

			public bool enabled
			{
				get { return m_System.m_ShapeEnabled; }
				set { m_System.m_ShapeEnabled = value; }
			}

			public float radius
			{
				get { return m_System.m_ShapeRadius; }
				set { m_System.m_ShapeRadius = value; }
			}
		}

		public struct VelocityOverLifetimeModule
		{
			private readonly ParticleSystem m_System;

			internal VelocityOverLifetimeModule(ParticleSystem system) { m_System = system; }

			public bool enabled
			{
				get { return m_System.m_VelocityEnabled; }
				set { m_System.m_VelocityEnabled = value; }
			}

			public MinMaxCurve x
			{
				get { return m_System.m_VelocityX; }
				set { m_System.m_VelocityX = value; }
			}

			public MinMaxCurve y
			{
				get { return m_System.m_VelocityY; }
				set { m_System.m_VelocityY = value; }
			}

			public MinMaxCurve z
			{
				get { return m_System.m_VelocityZ; }
				set { m_System.m_VelocityZ = value; }
			}

			public float xMultiplier
			{
				get { return m_System.m_VelocityX.scalar; }
				set { m_System.m_VelocityX.scalar = value; }
			}

			public float yMultiplier
			{
				get { return m_System.m_VelocityY.scalar; }
				set { m_System.m_VelocityY.scalar = value; }
			}

			public float zMultiplier
			{
				get { return m_System.m_VelocityZ.scalar; }
				set { m_System.m_VelocityZ.scalar = value; }
			}
		}

		public struct SizeOverLifetimeModule
		{
			private readonly ParticleSystem m_System;

			internal SizeOverLifetimeModule(ParticleSystem system) { m_System = system; }

			public bool enabled
			{
				get { return m_System.m_SizeEnabled; }
				set { m_System.m_SizeEnabled = value; }
			}

			public MinMaxCurve size
			{
				get { return m_System.m_Size; }
				set { m_System.m_Size = value; }
			}

			public float sizeMultiplier
			{
				get { return m_System.m_Size.scalar; }
				set { m_System.m_Size.scalar = value; }
			}
		}

		[System.Serializable]
		public struct MinMaxCurve
		{
			[SerializeField] private ParticleSystemCurveMode m_Mode;
			[SerializeField] private float m_CurveMultiplier;
			[SerializeField] private AnimationCurve m_CurveMin;
			[SerializeField] private AnimationCurve m_CurveMax;
			[SerializeField] private float m_ConstantMin;
			[SerializeField] private float m_ConstantMax;

			public MinMaxCurve(float constant)
			{
				m_Mode = ParticleSystemCurveMode.Constant;
				m_CurveMultiplier = 0f;
				m_CurveMin = null;
				m_CurveMax = null;
				m_ConstantMin = 0f;
				m_ConstantMax = constant;
			}

			public MinMaxCurve(float multiplier, AnimationCurve curve)
			{
				m_Mode = ParticleSystemCurveMode.Curve;
				m_CurveMultiplier = multiplier;
				m_CurveMin = null;
				m_CurveMax = curve;
				m_ConstantMin = 0f;
				m_ConstantMax = 0f;
			}

			public MinMaxCurve(float min, float max)
			{
				m_Mode = ParticleSystemCurveMode.TwoConstants;
				m_CurveMultiplier = 0f;
				m_CurveMin = null;
				m_CurveMax = null;
				m_ConstantMin = min;
				m_ConstantMax = max;
			}

			public ParticleSystemCurveMode mode { get { return m_Mode; } set { m_Mode = value; } }
			public float constant { get { return m_ConstantMax; } set { m_ConstantMax = value; } }
			public float constantMin { get { return m_ConstantMin; } set { m_ConstantMin = value; } }
			public float constantMax { get { return m_ConstantMax; } set { m_ConstantMax = value; } }
			public float curveMultiplier { get { return m_CurveMultiplier; } set { m_CurveMultiplier = value; } }
			public AnimationCurve curve { get { return m_CurveMax; } set { m_CurveMax = value; } }
			public AnimationCurve curveMin { get { return m_CurveMin; } set { m_CurveMin = value; } }
			public AnimationCurve curveMax { get { return m_CurveMax; } set { m_CurveMax = value; } }

			// The module multipliers: the constant in constant modes, the curve multiplier otherwise.
			internal float scalar
			{
				get
				{
					return m_Mode == ParticleSystemCurveMode.Constant || m_Mode == ParticleSystemCurveMode.TwoConstants ? m_ConstantMax : m_CurveMultiplier;
				}
				set
				{
					if (m_Mode == ParticleSystemCurveMode.Constant || m_Mode == ParticleSystemCurveMode.TwoConstants)
						m_ConstantMax = value;
					else
						m_CurveMultiplier = value;
				}
			}

			public static implicit operator MinMaxCurve(float constant)
			{
				return new MinMaxCurve(constant);
			}
		}

		[System.Serializable]
		public struct MinMaxGradient
		{
			[SerializeField] private ParticleSystemGradientMode m_Mode;
			[SerializeField] private Color m_ColorMin;
			[SerializeField] private Color m_ColorMax;

			public MinMaxGradient(Color color)
			{
				m_Mode = ParticleSystemGradientMode.Color;
				m_ColorMin = Color.black;
				m_ColorMax = color;
			}

			public MinMaxGradient(Color min, Color max)
			{
				m_Mode = ParticleSystemGradientMode.TwoColors;
				m_ColorMin = min;
				m_ColorMax = max;
			}

			public ParticleSystemGradientMode mode { get { return m_Mode; } set { m_Mode = value; } }
			public Color color { get { return m_ColorMax; } set { m_ColorMax = value; } }
			public Color colorMin { get { return m_ColorMin; } set { m_ColorMin = value; } }
			public Color colorMax { get { return m_ColorMax; } set { m_ColorMax = value; } }

			public static implicit operator MinMaxGradient(Color color)
			{
				return new MinMaxGradient(color);
			}
		}
	}
}

// Stand-in for Unity's Time: game time driven by the engine loop (1/60 s frames, scaled by timeScale).
namespace UnityEngine
{
	public static class Time
	{
		static float frameDelta;
		static float levelLoadTime;

		public static float time { get; private set; }
		public static float unscaledTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float fixedTime { get; internal set; }
		public static int frameCount { get; private set; }
		public static float timeScale = 1f;
		public static float fixedDeltaTime = 0.02f;

		public static float deltaTime
		{
			get { return Engine.inFixedStep ? fixedDeltaTime : frameDelta; }
		}

		/// <summary>
		/// Unlike Unity's real clock, this is the summed unscaled frame steps, so it stays fixed
		/// within a frame.
		/// </summary>
		public static float realtimeSinceStartup
		{
			get { return unscaledTime; }
		}

		public static float timeSinceLevelLoad
		{
			get { return time - levelLoadTime; }
		}

		internal static void BeginFrame(float dt)
		{
			frameCount++;
			unscaledDeltaTime = dt;
			unscaledTime += dt;
			frameDelta = dt * timeScale;
			time += frameDelta;
		}

		internal static void Reset()
		{
			time = unscaledTime = unscaledDeltaTime = fixedTime = frameDelta = levelLoadTime = 0f;
			frameCount = 0;
			timeScale = 1f;
		}

		internal static void LevelLoaded()
		{
			levelLoadTime = time;
		}
	}
}

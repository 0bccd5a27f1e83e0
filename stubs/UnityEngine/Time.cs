// Stand-in for UnityEngine.Time. Host.Frame steps it by a fixed frame (Host.FrameTime) so that runs repeat.
namespace UnityEngine
{
	public static partial class Time
	{
		/// <summary>
		/// Step advances the clocks by a given frame, realtimeSinceStartup too, unlike Unity, where
		/// it follows wall-clock time.
		/// </summary>
		public static float timeScale = 1f;
		public static float fixedDeltaTime = 0.02f;
		public static float deltaTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static float unscaledTime { get; internal set; }
		public static float realtimeSinceStartup { get; internal set; }
		public static float timeSinceLevelLoad { get { return time - levelLoadTime; } }
		public static int frameCount { get; internal set; }
		internal static float levelLoadTime, fixedTime;

		internal static void Step(float dt)
		{
			frameCount++;
			unscaledDeltaTime = dt;
			deltaTime = dt * timeScale;
			time += deltaTime;
			unscaledTime += dt;
			realtimeSinceStartup += dt;
		}

		internal static void Reset()
		{
			timeScale = 1f; fixedDeltaTime = 0.02f; deltaTime = unscaledDeltaTime = time = unscaledTime = realtimeSinceStartup = levelLoadTime = fixedTime = 0f; frameCount = 0;
		}
	}
}

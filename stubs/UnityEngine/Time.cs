// Stand-in for the Unity engine: Time. Each frame is a fixed simulated step of 1/60 s (EngineHost advances it);
// scaled values apply timeScale, the real-time values count the unscaled steps, so runs repeat exactly.
namespace UnityEngine
{
	public static class Time
	{
		public const float FrameStep = 1f / 60f;

		internal static float s_Time;
		internal static float s_UnscaledTime;
		internal static float s_DeltaTime;
		internal static float s_FixedTime;
		internal static float s_LevelLoadTime;
		internal static int s_FrameCount;
		static float s_TimeScale = 1f;

		public static float time { get { return s_Time; } }
		public static float deltaTime { get { return s_DeltaTime; } }
		public static float smoothDeltaTime { get { return s_DeltaTime; } }
		public static float unscaledDeltaTime { get { return FrameStep; } }
		public static float unscaledTime { get { return s_UnscaledTime; } }
		public static float realtimeSinceStartup { get { return s_UnscaledTime; } }
		public static float timeSinceLevelLoad { get { return s_Time - s_LevelLoadTime; } }
		public static float fixedTime { get { return s_FixedTime; } }
		public static int frameCount { get { return s_FrameCount; } }
		public static float timeScale { get { return s_TimeScale; } set { s_TimeScale = value < 0f ? 0f : value; } }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float maximumDeltaTime { get; set; } = 0.3333333f;
		public static int captureFramerate { get; set; }

		internal static void Reset()
		{
			s_Time = s_UnscaledTime = s_DeltaTime = s_FixedTime = s_LevelLoadTime = 0f;
			s_FrameCount = 0;
			s_TimeScale = 1f;
			fixedDeltaTime = 0.02f;
			maximumDeltaTime = 0.3333333f;
			captureFramerate = 0;
		}

		internal static void Step()
		{
			s_FrameCount++;
			s_UnscaledTime += FrameStep;
			s_DeltaTime = FrameStep * s_TimeScale;
			s_Time += s_DeltaTime;
			s_FixedTime = s_Time;
		}
	}
}

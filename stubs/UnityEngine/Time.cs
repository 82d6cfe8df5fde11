// Stand-in for the Unity engine: Time. Each frame is a fixed simulated step of 1/60 s (EngineHost advances it);
// scaled values apply timeScale, the real-time values count the unscaled steps, so runs repeat exactly.
namespace UnityEngine
{
	public static class Time
	{
		public const float FrameStep = 1f / 60f;

		// 積算は double で (フレームを重ねても誤差がたまらない)
		internal static double s_Time;
		internal static double s_LevelLoadTime;
		internal static float s_DeltaTime;
		internal static int s_FrameCount;
		static float s_TimeScale = 1f;

		public static float time { get { return (float)s_Time; } }
		public static float deltaTime { get { return s_DeltaTime; } }
		public static float smoothDeltaTime { get { return s_DeltaTime; } }
		public static float unscaledDeltaTime { get { return FrameStep; } }
		public static float unscaledTime { get { return (float)(s_FrameCount / 60.0); } }
		public static float realtimeSinceStartup { get { return (float)(s_FrameCount / 60.0); } }
		public static float timeSinceLevelLoad { get { return (float)(s_Time - s_LevelLoadTime); } }
		public static float fixedTime { get { return (float)s_Time; } }
		public static int frameCount { get { return s_FrameCount; } }
		public static float timeScale { get { return s_TimeScale; } set { s_TimeScale = value < 0f ? 0f : value; } }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float maximumDeltaTime { get; set; } = 0.3333333f;
		public static int captureFramerate { get; set; }

		internal static void Reset()
		{
			s_Time = s_LevelLoadTime = 0.0;
			s_DeltaTime = 0f;
			s_FrameCount = 0;
			s_TimeScale = 1f;
			fixedDeltaTime = 0.02f;
			maximumDeltaTime = 0.3333333f;
			captureFramerate = 0;
		}

		internal static void Step()
		{
			s_FrameCount++;
			s_DeltaTime = FrameStep * s_TimeScale;
			s_Time += s_TimeScale / 60.0;
		}
	}
}

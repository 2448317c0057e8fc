// Stands in for the Unity engine's UnityEngine.Time: game time advanced by the player loop in fixed 1/30 s frames.
namespace UnityEngine
{
	public static class Time
	{
		internal const double FrameSeconds = 1.0 / 30.0;

		internal static double s_Time, s_UnscaledTime;
		internal static float s_DeltaTime, s_UnscaledDeltaTime;
		internal static int s_FrameCount;
		internal static bool s_InFixedUpdate;
		static float s_TimeScale = 1f;
		static float s_FixedDeltaTime = 0.02f;

		public static float deltaTime { get { return s_InFixedUpdate ? s_FixedDeltaTime : s_DeltaTime; } }
		public static float unscaledDeltaTime { get { return s_UnscaledDeltaTime; } }
		public static int frameCount { get { return s_FrameCount; } }

		public static float timeScale
		{
			get { return s_TimeScale; }
			set { s_TimeScale = value < 0f ? 0f : value; }
		}

		public static float fixedDeltaTime
		{
			get { return s_FixedDeltaTime; }
			set { s_FixedDeltaTime = value; }
		}

		/// <summary>
		/// Each frame adds exactly 1/30 s of game time, scaled by timeScale, unlike Unity, which
		/// measures the real time that passed.
		/// </summary>
		internal static void Advance()
		{
			s_FrameCount++;
			s_UnscaledDeltaTime = (float)FrameSeconds;
			s_DeltaTime = (float)(FrameSeconds * s_TimeScale);
			s_UnscaledTime += FrameSeconds;
			s_Time += FrameSeconds * s_TimeScale;
		}

		internal static void Reset()
		{
			s_Time = s_UnscaledTime = 0;
			s_DeltaTime = s_UnscaledDeltaTime = 0f;
			s_FrameCount = 0;
			s_InFixedUpdate = false;
			s_TimeScale = 1f;
			s_FixedDeltaTime = 0.02f;
		}
	}
}

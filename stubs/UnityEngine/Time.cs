// Stand-in for the Unity engine (UnityEngine): Time, advanced by the host's frames (1/60 s each; fixed steps of fixedDeltaTime).
using System.Diagnostics;

namespace UnityEngine
{
    public static class Time
    {
        internal const float FrameTime = 1f / 60f;
        internal static double timeValue, fixedTimeValue;
        internal static bool inFixedStep;
        static float frameDelta;
        static readonly Stopwatch clock = Stopwatch.StartNew();

        public static float time => (float)(inFixedStep ? fixedTimeValue : timeValue);
        public static float deltaTime => inFixedStep ? fixedDeltaTime : frameDelta;
        public static float fixedTime => (float)fixedTimeValue;
        public static float fixedDeltaTime => 0.02f;
        public static float realtimeSinceStartup => (float)clock.Elapsed.TotalSeconds;
        internal static int frameCount { get; private set; }

        internal static void BeginFrame()
        {
            frameCount++;
            // Each frame advances time by exactly 1/60 s here, whereas Unity's deltaTime is the
            // measured length of the previous frame.
            frameDelta = FrameTime;
            timeValue += frameDelta;
        }

        internal static void Clear()
        {
            timeValue = fixedTimeValue = 0;
            frameDelta = 0;
            frameCount = 0;
        }
    }
}

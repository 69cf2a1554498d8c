// Stand-in for the Unity engine (the host, not rebuilt): the frame loop on simulated time, which
// the start and the tests drive in place of the engine.
using System.Linq;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameTime = 0.05f;

        public static float Time { get; private set; }

        public static int FrameCount { get; private set; }

        /// <summary>
        /// Set by Application.Quit; the loop that drives the frames ends on it.
        /// </summary>
        public static bool QuitRequested { get; internal set; }

        /// <summary>
        /// The label of the GUILayout button that is pressed in the next frame.
        /// </summary>
        public static string PressedGUIButton { get; set; }

        /// <summary>
        /// One frame: Start before the first Update, then Update, coroutines and OnGUI.
        /// </summary>
        public static void Frame()
        {
            FrameCount++;
            Time += FrameTime;
            foreach (var behaviour in LiveBehaviours())
                behaviour.RunStart();
            foreach (var behaviour in LiveBehaviours())
                if (behaviour.IsLive) behaviour.Call("Update", null);
            foreach (var behaviour in LiveBehaviours())
                behaviour.RunCoroutines();
            foreach (var behaviour in LiveBehaviours())
                if (behaviour.IsLive) behaviour.Call("OnGUI", null);
            PressedGUIButton = null;
            Input.EndFrame();
        }

        public static void Wait(float seconds)
        {
            for (float end = Time + seconds; Time < end - FrameTime / 2 && !QuitRequested; )
                Frame();
        }

        /// <summary>
        /// Drops the scene and every setting, as a new start of the player would.
        /// </summary>
        public static void Reset()
        {
            GameObject.All.Clear();
            Time = 0f;
            FrameCount = 0;
            QuitRequested = false;
            PressedGUIButton = null;
            Input.Reset();
            Application.platform = RuntimePlatform.LinuxEditor;
            PlayerPrefs.Reload();
        }

        private static MonoBehaviour[] LiveBehaviours()
        {
            return GameObject.All.ToArray().SelectMany(g => g.Behaviours).Where(b => b.IsLive).ToArray();
        }
    }
}

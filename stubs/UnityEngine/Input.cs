// Stands in for the Unity engine's Input: nothing is touched or pressed unless the host says so
// (Host.SetInput).
namespace UnityEngine
{
    public static class Input
    {
        static int s_TouchCount;
        static bool s_AnyKey;
        static int s_DownFrame = -1;
        static Vector3 s_Position;

        public static int touchCount
        {
            get { return s_TouchCount; }
        }

        // Where the first finger is (pixels from the screen's bottom left), as Unity gives the mouse.
        public static Vector3 mousePosition
        {
            get { return s_Position; }
        }

        // A key or mouse button is held.
        public static bool anyKey
        {
            get { return s_AnyKey; }
        }

        // A key or mouse button went down this frame.
        public static bool anyKeyDown
        {
            get { return Time.frameCount == s_DownFrame; }
        }

        // Takes effect from the next frame on; a key going down counts as down for that one frame.
        internal static void Set(int touchCount, bool anyKey, Vector3 position)
        {
            s_Position = position;
            if (anyKey && !s_AnyKey)
                s_DownFrame = Time.frameCount + 1;
            s_TouchCount = touchCount;
            s_AnyKey = anyKey;
        }

        internal static void Reset()
        {
            s_TouchCount = 0;
            s_AnyKey = false;
            s_DownFrame = -1;
            s_Position = Vector3.zero;
        }
    }
}

// Stands in for the Unity engine's Application.
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        public static bool isPlaying
        {
            get { return true; }
        }

        // The app's own writable folder; here one under the machine's temporary folder.
        public static string persistentDataPath
        {
            get { return Path.Combine(Path.GetTempPath(), "EmpireForce"); }
        }

        public static void Quit()
        {
            Host.QuitRequested = true;
        }
    }
}

// Stands in for the Unity engine's Application.
namespace UnityEngine
{
    public static class Application
    {
        public static bool isPlaying
        {
            get { return true; }
        }

        public static void Quit()
        {
            Host.QuitRequested = true;
        }
    }
}

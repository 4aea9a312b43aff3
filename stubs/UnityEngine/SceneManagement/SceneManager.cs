// Stands in for the Unity engine's SceneManager: loading a scene destroys the root objects not kept by
// DontDestroyOnLoad at the end of the frame, then calls Host.SceneLoaded so the host builds what the scene holds.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {

        public static void LoadScene(string sceneName)
        {
            Engine.RequestScene(sceneName);
        }

        public static void LoadScene(int sceneBuildIndex)
        {
            Engine.RequestScene(sceneBuildIndex.ToString());
        }
    }
}

// Stands in for the Unity player itself: what the start program and the tests use to drive the engine stand-in.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Host
    {
        // Called after SceneManager.LoadScene with the scene's name; creates what the scene would hold.
        public static Action<string> SceneLoaded;

        // Every Debug message, with its level prefix.
        public static readonly List<string> Log = new List<string>();

        // Set by Application.Quit.
        public static bool QuitRequested;

        public static void Frame()
        {
            Engine.Frame();
        }

        public static void Run(int frames)
        {
            for (int i = 0; i < frames; i++)
                Engine.Frame();
        }

        public static bool RunUntil(Func<bool> condition, int maxFrames)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (condition())
                    return true;
                Engine.Frame();
            }
            return condition();
        }

        public static void RunSeconds(float simulatedSeconds)
        {
            // by unscaled time, so a paused game (timeScale 0) still ends
            float end = Time.unscaledTime + simulatedSeconds;
            while (Time.unscaledTime < end)
                Engine.Frame();
        }

        public static void Reset(bool keepPlayerPrefs)
        {
            Engine.Reset();
            Resources.ClearCache();
            Time.Reset();
            Random.InitState(0);
            if (!keepPlayerPrefs)
                PlayerPrefs.DeleteAll();
            QuitRequested = false;
            Input.Reset();
        }

        // Fingers on the screen and whether a key or button is held, from the next frame on.
        public static void SetInput(int touchCount, bool anyKey)
        {
            Input.Set(touchCount, anyKey, Input.mousePosition);
        }

        // The same with the first finger at a screen point (pixels from the bottom left).
        public static void SetInput(int touchCount, bool anyKey, Vector3 position)
        {
            Input.Set(touchCount, anyKey, position);
        }

        public static GameObject CreateSceneObject(string name, params Type[] components)
        {
            return Engine.CreateSceneObject(name, true, components);
        }

        // As a scene holds it with its box unticked (active false): nothing wakes until it is set active.
        public static GameObject CreateSceneObject(string name, bool active, params Type[] components)
        {
            return Engine.CreateSceneObject(name, active, components);
        }
    }
}

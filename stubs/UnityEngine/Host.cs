// Stand-in for the Unity engine: the host's own API (not Unity's): reset, scenes, frames, keys and screen.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Host
    {
        // One frame is one fixed step.
        public const float frameTime = 0.02f;

        // A fresh engine: every object dropped, no scenes, time 0; objects made next are assets until the first scene loads.
        public static void Reset(string dataPath) { Engine.Reset(dataPath); }

        // Build order is the order of the calls.
        public static void AddScene(string name, Action build) { Engine.scenes.Add(new KeyValuePair<string, Action>(name, build)); }

        public static void Frame() { Engine.Frame(); }

        // Runs frames for that long, at least one.
        public static void Run(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Ceiling(seconds / frameTime - 1e-3));
            for (int i = 0; i < frames; i++) Engine.Frame();
        }

        // Input.GetKeyDown(key) is true in the next frame only.
        public static void Press(string key) { Input.nextDown.Add(key); }

        // Input.GetKeyUp(key) is true in the next frame only.
        public static void Release(string key) { Input.nextUp.Add(key); }

        public static void SetScreen(int width, int height)
        {
            Screen.width = width;
            Screen.height = height;
        }

        // Live scene objects (not assets, not destroyed), in the order made.
        public static List<GameObject> objects { get { return Engine.gameObjects.Where(g => !g.isAsset && !g.destroyed).ToList(); } }

        // Names of the loaded scenes: a whole load replaces them, an additive one appends.
        public static List<string> loadedScenes { get { return Engine.loadedScenes.ToList(); } }
    }
}

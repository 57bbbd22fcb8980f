// Stands in for the Unity engine's SceneManager; it is not the engine. Scenes are builders that the
// host registers, one per build index.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        public static readonly List<Action> builders = new List<Action>();
        static Scene active;
        static int? pending;

        /// <summary>Takes effect at the end of the frame.</summary>
        public static void LoadScene(int sceneBuildIndex) => pending = sceneBuildIndex;

        public static Scene GetActiveScene() => active;

        /// <summary>Destroys what DontDestroyOnLoad did not keep, runs the builder, then wakes the scene.</summary>
        internal static void LoadPending()
        {
            if (pending == null)
                return;
            active = new Scene { buildIndex = pending.Value };
            pending = null;
            Engine.reported.Clear();
            foreach (GameObject g in Engine.objects.Where(o => o.transform.parent == null && !o.kept).ToList())
                Engine.Remove(g);
            Console.WriteLine($"scene {active.buildIndex} loaded");
            Engine.loading = true;
            builders[active.buildIndex]();
            Engine.loading = false;
            foreach (GameObject g in Engine.objects.Where(o => o.transform.parent == null).ToList())
                Engine.Wake(g);
        }
    }
}

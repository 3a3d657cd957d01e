// Stand-in for the Unity engine: scene loading. The host registers each scene as code that builds it;
// the build order gives the build index.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AsyncOperation
    {
        internal string scene;
        public float progress { get; internal set; }
        public bool isDone { get; internal set; }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        private static readonly List<(string name, Action build)> sScenes = new List<(string, Action)>();
        private static readonly List<AsyncOperation> sLoading = new List<AsyncOperation>();
        private static string sPending;

        public static void AddScene(string name, Action build) { sScenes.Add((name, build)); }

        /// <summary>Loads at the end of the frame.</summary>
        public static void LoadScene(string sceneName) { sPending = sceneName; }

        /// <summary>Progress climbs over a few frames, up to 0.9, before the same load.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var operation = new AsyncOperation { scene = sceneName };
            sLoading.Add(operation);
            return operation;
        }

        internal static void reset()
        {
            sScenes.Clear();
            sLoading.Clear();
            sPending = null;
        }

        internal static void endOfFrame()
        {
            foreach (var operation in sLoading.ToArray())
            {
                if (operation.progress < 0.9f)
                {
                    operation.progress = Math.Min(0.9f, operation.progress + 0.3f);
                    continue;
                }
                sLoading.Remove(operation);
                operation.progress = 1;
                operation.isDone = true;
                sPending = operation.scene;
            }
            if (sPending == null) return;
            var name = sPending;
            sPending = null;
            int level = sScenes.FindIndex(s => s.name == name);
            // An unknown name throws here at the end of the frame; Unity only logs an error and
            // loads nothing.
            if (level < 0) throw new ArgumentException("No scene named " + name);
            foreach (var go in Engine.objects.ToArray())
                if (!go.destroyed && go.transform.parent is null && !go.kept) Engine.destroyNow(go);
            Engine.buildScene(sScenes[level].build, level);
        }
    }
}

// Stand-in for Unity's SceneManager: a plain replacement, not Unity's code. The host registers
// each scene in build order with a builder that makes its objects; a scene's objects are woken
// once its builder has finished.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public class AsyncOperation
    {
        internal int m_Scene;
        internal LoadSceneMode m_Mode;
        public bool allowSceneActivation = true;
        public float progress { get; internal set; }
        public bool isDone { get; internal set; }
    }

    public static class SceneManager
    {
        private static readonly List<KeyValuePair<string, Action>> s_Scenes = new List<KeyValuePair<string, Action>>();
        private static readonly List<int> s_Loaded = new List<int>();
        private static readonly List<AsyncOperation> s_Async = new List<AsyncOperation>();
        private static readonly List<int> s_Queued = new List<int>();

        internal static void register(string name, Action builder) { s_Scenes.Add(new KeyValuePair<string, Action>(name, builder)); }

        private static int indexOf(string name)
        {
            int index = s_Scenes.FindIndex(s => s.Key == name);
            if (index < 0) Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
            return index;
        }

        public static void LoadScene(string sceneName) { LoadScene(indexOf(sceneName)); }

        public static void LoadScene(int sceneBuildIndex)
        {
            // Unity logs an error for an index outside the build list. This stub returns silently.
            if (sceneBuildIndex < 0 || sceneBuildIndex >= s_Scenes.Count) return;
            if (Engine.s_InFrame) s_Queued.Add(sceneBuildIndex);
            else load(sceneBuildIndex, LoadSceneMode.Single);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) { return LoadSceneAsync(indexOf(sceneName), mode); }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode)
        {
            AsyncOperation operation = new AsyncOperation { m_Scene = sceneBuildIndex, m_Mode = mode };
            if (sceneBuildIndex >= 0) s_Async.Add(operation);
            return operation;
        }

        public static AsyncOperation UnloadSceneAsync(int sceneBuildIndex)
        {
            foreach (GameObject go in Engine.s_Objects.ToArray())
            {
                if (go.m_Scene == sceneBuildIndex && go.transform.parent is null && !go.m_IsPrefab) Object.Destroy(go);
            }
            s_Loaded.Remove(sceneBuildIndex);
            if (Engine.s_ActiveScene == sceneBuildIndex && s_Loaded.Count > 0) Engine.s_ActiveScene = s_Loaded[s_Loaded.Count - 1];
            // Unity's operation completes on a later frame. This one is already done when
            // returned.
            return new AsyncOperation { progress = 1f, isDone = true };
        }

        internal static void updateAsync()
        {
            foreach (AsyncOperation operation in s_Async.ToArray())
            {
                // Progress rises by 0.3 per updateAsync call, capped at 0.9. The scene therefore
                // loads on the third call, if activation is allowed, rather than after real
                // loading time.
                operation.progress = Mathf.Min(0.9f, operation.progress + 0.3f);
                if (operation.progress < 0.9f || !operation.allowSceneActivation) continue;
                s_Async.Remove(operation);
                load(operation.m_Scene, operation.m_Mode);
                operation.progress = 1f;
                operation.isDone = true;
            }
        }

        internal static void runQueued()
        {
            foreach (int index in s_Queued.ToArray()) load(index, LoadSceneMode.Single);
            s_Queued.Clear();
        }

        private static void load(int index, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (GameObject go in Engine.s_Objects.ToArray())
                {
                    if (go.m_Scene != Engine.k_DontDestroyScene && go.transform.parent is null && !go.m_IsPrefab) Engine.DestroyNow(go);
                }
                s_Loaded.Clear();
            }
            Engine.s_LoadingScene = index;
            Engine.BeginDefer();
            s_Scenes[index].Value();
            Engine.s_LoadingScene = -2;
            Engine.s_ActiveScene = index;
            s_Loaded.Add(index);
            Engine.EndDefer();
        }
    }
}

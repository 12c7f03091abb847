// Stand-in for Unity's engine: scene loading (SceneManager, LoadSceneMode, AsyncOperation) over host-registered scene builders.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Unity's AsyncOperation also has a completed event and a priority; this stub has neither, so
    /// callers can only poll isDone and progress.
    /// </summary>
    public class AsyncOperation : YieldInstruction
    {
        internal string m_Scene;
        internal LoadSceneMode m_Mode;
        internal bool m_Unload;

        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public class SceneManager
    {
        static readonly Dictionary<string, Action> s_Builders = new Dictionary<string, Action>();
        static readonly List<string> s_Loaded = new List<string>();
        static readonly List<AsyncOperation> s_Ops = new List<AsyncOperation>();
        static string s_Active = "";
        static string s_Building;

        internal static string SceneForNewObjects { get { return s_Building ?? s_Active; } }

        // Host: what the scene file would hold, made in code; objects made while it runs belong to the scene.
        public static void Register(string name, Action build) { s_Builders[name] = build; }

        public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            // Unity logs an error and returns null for a scene it can't load; this stub throws
            // instead.
            if (sceneName == null || !s_Builders.ContainsKey(sceneName))
                throw new ArgumentException("Scene '" + sceneName + "' couldn't be loaded: no builder registered with SceneManager.Register.");
            var op = new AsyncOperation { m_Scene = sceneName, m_Mode = mode };
            s_Ops.Add(op);
            return op;
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            if (!s_Loaded.Contains(sceneName))
            {
                Debug.LogError("Scene to unload is invalid: '" + sceneName + "' is not loaded.");
                return null;
            }
            var op = new AsyncOperation { m_Scene = sceneName, m_Unload = true };
            s_Ops.Add(op);
            return op;
        }

        // Once a frame: loads rise 0.3 a frame to 0.9, then activate when allowed; unloads finish at once.
        internal static void Step()
        {
            bool held = false;
            foreach (AsyncOperation op in s_Ops.ToArray())
            {
                if (op.m_Unload)
                {
                    Unload(op.m_Scene);
                    Finish(op);
                    continue;
                }
                // A load shows 0.9 for at least a frame before it activates, as a finished load does.
                bool loaded = op.progress >= 0.9f;
                op.progress = Math.Min(0.9f, op.progress + 0.3f);
                if (held || !loaded) continue;
                if (!op.allowSceneActivation) { held = true; continue; }
                Activate(op);
                Finish(op);
            }
        }

        static void Finish(AsyncOperation op)
        {
            op.progress = 1f;
            op.isDone = true;
            s_Ops.Remove(op);
        }

        static void Activate(AsyncOperation op)
        {
            if (op.m_Mode == LoadSceneMode.Single)
            {
                foreach (GameObject go in GameObject.all.ToArray())
                    if (go.transform.m_Parent is null) Engine.DestroyNow(go);
                s_Loaded.Clear();
            }
            s_Building = op.m_Scene;
            Engine.s_DeferDepth++;
            try { s_Builders[op.m_Scene](); }
            finally
            {
                Engine.s_DeferDepth--;
                s_Building = null;
            }
            s_Loaded.Add(op.m_Scene);
            if (op.m_Mode == LoadSceneMode.Single) s_Active = op.m_Scene;
            if (Engine.s_DeferDepth > 0) return;
            foreach (GameObject go in GameObject.all.ToArray())
                if (go.transform.m_Parent is null) go.RefreshTree();
        }

        static void Unload(string scene)
        {
            foreach (GameObject go in GameObject.all.ToArray())
                if (go.transform.m_Parent is null && go.scene == scene) Engine.DestroyNow(go);
            s_Loaded.Remove(scene);
            if (s_Active == scene) s_Active = s_Loaded.Count > 0 ? s_Loaded[0] : "";
        }

        internal static void ResetState()
        {
            s_Loaded.Clear();
            s_Ops.Clear();
            s_Active = "";
            s_Building = null;
        }
    }
}

// Stand-in for Unity's engine: the player loop (frames, messages, coroutines, Invoke, destroys) and the host's reset.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal class Invocation
        {
            public MonoBehaviour owner;
            public string method;
            public float time, repeat;
            public bool dead;
        }

        internal static int s_DeferDepth;
        internal static bool s_EndOfFramePassed;
        internal static readonly List<Component> s_Starts = new List<Component>();
        internal static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> s_Invokes = new List<Invocation>();
        internal static readonly List<KeyValuePair<Object, float>> s_Destroys = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<(Type, string), MethodInfo> s_Methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>
        /// One call is one frame on a time step the host picks; FixedUpdate and the physics step
        /// run once on that same step, where Unity runs them zero or more times per frame on a
        /// fixed timestep.
        /// </summary>
        public static void Frame(float deltaTime)
        {
            Time.Advance(deltaTime);
            s_EndOfFramePassed = false;
            RunStarts();
            if (Time.deltaTime > 0f)
            {
                Broadcast("FixedUpdate", null, true);
                Physics2D.Simulate(Time.deltaTime);
            }
            Broadcast("Update", null, true);
            RunCoroutines(false);
            RunInvokes();
            Animator.UpdateAll(Time.deltaTime);
            Broadcast("LateUpdate", null, true);
            RunCoroutines(true);
            s_EndOfFramePassed = true;
            SceneManager.Step();
            RunDestroys();
        }

        /// <summary>
        /// Raised only when the host calls them; Unity sends these from the system's pause and
        /// focus events.
        /// </summary>
        public static void ApplicationPause(bool paused) { Broadcast("OnApplicationPause", paused, false); }
        public static void ApplicationFocus(bool focus) { Broadcast("OnApplicationFocus", focus, false); }

        public static void Reset(bool keepSaves = false)
        {
            GameObject.ResetState();
            s_Starts.Clear();
            s_Coroutines.Clear();
            s_Invokes.Clear();
            s_Destroys.Clear();
            s_DeferDepth = 0;
            s_EndOfFramePassed = false;
            Time.ResetState();
            SceneManager.ResetState();
            ResetStandIns(keepSaves);
        }

        // ---- Integrator: the other stand-ins' ResetState()/ClearSaves() calls go here. ----
        static void ResetStandIns(bool keepSaves)
        {
            Application.ResetState();
            QualitySettings.ResetState();
            SystemInfo.ResetState();
            Screen.ResetState();
            Input.ResetState();
            Random.ResetState();
            Physics2D.ResetState();
            AudioListener.ResetState();
            Social.ResetState();
            UnityEngine.Analytics.Analytics.ResetState();
            UnityEngine.Purchasing.StandardPurchasingModule.ResetState();
            UnityEngine.Purchasing.UnityPurchasing.ResetState();
            GooglePlayGames.PlayGamesPlatform.ResetState();
            GooglePlayGames.PlayGamesEventsClient.ResetState();
            ChartboostSDK.Chartboost.ResetState();
            Assets.SimpleAndroidNotifications.NotificationManager.ResetState();
            if (keepSaves) return;
            PlayerPrefs.ClearSaves();
            GooglePlayGames.PlayGamesSavedGameClient.ClearSaves();
        }

        // Messages: the most-derived method of that name (public or not) with at most one parameter.
        static MethodInfo FindMethod(Type type, string name)
        {
            if (s_Methods.TryGetValue((type, name), out MethodInfo found)) return found;
            for (Type t = type; found == null && t != null && t != typeof(Object); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition) { found = m; break; }
            s_Methods[(type, name)] = found;
            return found;
        }

        internal static bool Send(Component c, string name, object arg)
        {
            MethodInfo m = FindMethod(c.GetType(), name);
            if (m == null) return false;
            try
            {
                object r = m.Invoke(c, m.GetParameters().Length == 1 ? new[] { arg } : null);
                if (r is IEnumerator e && c is MonoBehaviour mb) mb.StartCoroutine(e);
            }
            catch (TargetInvocationException e) { LogException(e.InnerException, c, name); }
            catch (ArgumentException e) { LogException(e, c, name); }
            return true;
        }

        static void LogException(Exception e, Object where, string what)
        {
            Debug.LogError(e.GetType().Name + " in " + where.GetType().Name + "." + what + " on '" + where.name + "': " + e);
        }

        static void Broadcast(string name, object arg, bool startedOnly)
        {
            foreach (GameObject go in GameObject.all.ToArray())
            {
                if (go.m_Destroyed || !go.activeInHierarchy) continue;
                foreach (Component c in go.m_Components.ToArray())
                    if (c.m_Live && (c.m_Started || !startedOnly) && !c.m_Destroyed) Send(c, name, arg);
            }
        }

        static void RunStarts()
        {
            for (int pass = 0; pass < 100 && s_Starts.Count > 0; pass++)
            {
                Component[] list = s_Starts.ToArray();
                s_Starts.Clear();
                foreach (Component c in list)
                {
                    if (!c.m_Live || c.m_Started || c.m_Destroyed) continue;
                    c.m_Started = true;
                    Send(c, "Start", null);
                }
            }
        }

        // Coroutines
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("StartCoroutine: routine is null");
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { m_Owner = owner, m_Routine = routine };
            s_Coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine co in s_Coroutines) if (ReferenceEquals(co.m_Owner, owner)) co.m_Done = true;
        }

        static void Step(Coroutine co)
        {
            bool more;
            try { more = co.m_Routine.MoveNext(); }
            catch (Exception e) { LogException(e, co.m_Owner, "coroutine"); more = false; }
            if (!more || co.m_Done) { co.m_Done = true; return; }
            object y = co.m_Routine.Current;
            co.m_Wait = y;
            co.m_Frame = Time.frameCount;
            if (y is WaitForSeconds ws) co.m_Until = Time.time + ws.m_Seconds;
            else if (y is WaitForSecondsRealtime wr) co.m_Until = Time.unscaledTime + wr.m_Seconds;
            else if (y is WaitForEndOfFrame) co.m_Frame = Time.frameCount + (s_EndOfFramePassed ? 1 : 0);
            else if (y is IEnumerator nested) co.m_Wait = StartCoroutine(co.m_Owner, nested);
        }

        static bool Ready(Coroutine co, bool endOfFrame)
        {
            object w = co.m_Wait;
            if (w is WaitForEndOfFrame) return endOfFrame && Time.frameCount >= co.m_Frame;
            if (endOfFrame) return false;
            if (w is Coroutine c) return c.m_Done;
            if (w is AsyncOperation op) return op.isDone;
            if (Time.frameCount <= co.m_Frame) return false;
            if (w is WaitForSeconds) return Time.time >= co.m_Until;
            if (w is WaitForSecondsRealtime) return Time.unscaledTime >= co.m_Until;
            return true;
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in s_Coroutines.ToArray())
            {
                if (co.m_Done) continue;
                if (co.m_Owner.m_Destroyed || !co.m_Owner.gameObject.activeInHierarchy) { co.m_Done = true; continue; }
                if (Ready(co, endOfFrame)) Step(co);
            }
            s_Coroutines.RemoveAll(co => co.m_Done);
        }

        // Invoke, on scaled time
        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat)
        {
            s_Invokes.Add(new Invocation { owner = owner, method = method, time = Time.time + time, repeat = repeat });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            foreach (Invocation i in s_Invokes)
                if (ReferenceEquals(i.owner, owner) && (method == null || i.method == method)) i.dead = true;
        }

        static void RunInvokes()
        {
            foreach (Invocation i in s_Invokes.ToArray())
            {
                if (i.dead) continue;
                if (i.owner.m_Destroyed) { i.dead = true; continue; }
                if (Time.time < i.time) continue;
                if (i.repeat > 0f) i.time += i.repeat; else i.dead = true;
                if (!Send(i.owner, i.method, null)) Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.method + " couldn't be called.");
            }
            s_Invokes.RemoveAll(i => i.dead);
        }

        // Destroy
        static void RunDestroys()
        {
            for (int pass = 0; pass < 10; pass++)
            {
                var due = s_Destroys.FindAll(d => d.Value <= Time.time);
                if (due.Count == 0) return;
                s_Destroys.RemoveAll(d => d.Value <= Time.time);
                foreach (var d in due) DestroyNow(d.Key);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is null || obj.m_Destroyed) return;
            if (obj is GameObject go)
            {
                var tree = new List<GameObject>();
                Collect(go, tree);
                foreach (GameObject g in tree)
                    foreach (Component c in g.m_Components.ToArray()) Disable(c);
                foreach (GameObject g in tree)
                {
                    foreach (Component c in g.m_Components.ToArray()) Kill(c);
                    g.m_Destroyed = true;
                    GameObject.all.Remove(g);
                }
                go.transform.SetParentRaw(null);
            }
            else if (obj is Component comp)
            {
                if (comp is Transform) { Debug.LogError("Destroying the transform component is not permitted."); return; }
                Disable(comp);
                Kill(comp);
                comp.m_GameObject.m_Components.Remove(comp);
            }
            else obj.m_Destroyed = true;
        }

        static void Collect(GameObject go, List<GameObject> tree)
        {
            tree.Add(go);
            foreach (Transform child in go.transform.m_Children) Collect(child.m_GameObject, tree);
        }

        static void Disable(Component c)
        {
            if (!c.m_Live) return;
            c.m_Live = false;
            Send(c, "OnDisable", null);
        }

        static void Kill(Component c)
        {
            if (c.m_Destroyed) return;
            if (c.m_Awoken) Send(c, "OnDestroy", null);
            c.m_Destroyed = true;
        }
    }
}

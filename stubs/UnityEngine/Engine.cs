// Stand-in for the Unity engine: the host API that drives frames, scenes, object lifetimes and the main thread.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        static List<KeyValuePair<Object, double>> pendingDestroy = new List<KeyValuePair<Object, double>>();
        static Dictionary<(Type, string, int), MethodInfo> messageCache = new Dictionary<(Type, string, int), MethodInfo>();
        internal static int suspend;
        static MainThreadContext context;
        static string dataDirectory;

        static Engine() { Reset(); }

        public static bool QuitRequested { get; internal set; }

        public static string DataDirectory
        {
            get
            {
                if (dataDirectory == null) dataDirectory = Path.Combine(AppContext.BaseDirectory, "PersistentData");
                Directory.CreateDirectory(dataDirectory);
                return dataDirectory;
            }
            set { dataDirectory = value; PlayerPrefs.Forget(); }
        }

        public static IEnumerable<GameObject> AllGameObjects { get { return LiveObjects(); } }

        public static SynchronizationContext MainThread { get { return context; } }

        public static void Reset()
        {
            foreach (GameObject go in objects)
            {
                go.destroyed = true;
                foreach (Component c in go.components) c.destroyed = true;
            }
            objects = new List<GameObject>();
            behaviours = new List<MonoBehaviour>();
            coroutines = new List<Coroutine>();
            pendingDestroy.Clear();
            suspend = 0;
            QuitRequested = false;
            Time.Reset();
            Input.Reset();
            PlayerPrefs.Forget();
            SceneManager.Reset();
            Firebase.Messaging.FirebaseMessaging.Reset();
            context = new MainThreadContext();
            SynchronizationContext.SetSynchronizationContext(context);
        }

        public static void RegisterScene(string name, Action build) { SceneManager.Register(name, build); }

        // Builds a prefab asset: it and its children never get Awake/Update and are in no scene; Instantiate makes live copies.
        public static GameObject BuildPrefab(string name, Action<GameObject> build)
        {
            suspend++;
            GameObject root;
            try
            {
                root = new GameObject(name);
                root._scene = null;
                root._prefab = true;
                build?.Invoke(root);
            }
            finally { EndSuspend(); }
            return root;
        }

        public static void Frame(float deltaTime)
        {
            SynchronizationContext.SetSynchronizationContext(context);
            Time.Advance(deltaTime);
            SceneManager.ProcessPending();
            context.Pump();
            Input.NextFrame();
            for (int i = 0; i < behaviours.Count; i++)
            {
                MonoBehaviour mb = behaviours[i];
                if (mb.destroyed || !mb.isOn || mb.started) continue;
                mb.started = true;
                if (Call(mb, "Start") is IEnumerator routine && mb.isOn) mb.StartCoroutine(routine);
            }
            CallAll("Update");
            DG.Tweening.DOTween.HostUpdate(Time.deltaTime);
            int n = coroutines.Count;
            for (int i = 0; i < n; i++)
            {
                Coroutine co = coroutines[i];
                if (co.done) continue;
                if (co.owner.destroyed || !co.owner.gameObject.IsLive) { co.done = true; continue; }
                if (co.lastFrame != Time.frameCount && Ready(co)) Step(co);
            }
            CallAll("LateUpdate");
            // Coroutines waiting on WaitForEndOfFrame resume straight after LateUpdate here, with
            // no rendering between; Unity resumes them after the frame has been rendered.
            foreach (Coroutine co in coroutines.Where(c => !c.done && c.wait is WaitForEndOfFrame).ToList())
                if (!co.done && !co.owner.destroyed && co.owner.gameObject.IsLive) Step(co);
            for (int guard = 0; guard < 100; guard++)
            {
                var due = pendingDestroy.Where(p => p.Value <= Time.timeAsDouble).ToList();
                if (due.Count == 0) break;
                pendingDestroy.RemoveAll(p => p.Value <= Time.timeAsDouble);
                foreach (var p in due) DestroyNow(p.Key);
            }
            objects.RemoveAll(g => g.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
            coroutines.RemoveAll(c => c.done);
        }

        public static void Run(float seconds, float deltaTime = 1f / 30f)
        {
            int frames = (int)Math.Ceiling(seconds / deltaTime - 1e-4);
            for (int i = 0; i < frames; i++) Frame(deltaTime);
        }

        public static void SendApplicationFocus(bool focus) { CallAll("OnApplicationFocus", focus); }
        public static void SendApplicationPause(bool pause) { CallAll("OnApplicationPause", pause); }
        public static void SendApplicationQuit()
        {
            CallAll("OnApplicationQuit");
            PlayerPrefs.Save();
        }

        // ---- internals ----

        static void CallAll(string message, params object[] args)
        {
            int n = behaviours.Count;
            for (int i = 0; i < n; i++)
            {
                MonoBehaviour mb = behaviours[i];
                if (!mb.destroyed && mb.isOn && (mb.started || message.StartsWith("OnApplication"))) Call(mb, message, args);
            }
        }

        internal static object Call(object target, string message, params object[] args)
        {
            Type type = target.GetType();
            var key = (type, message, args.Length);
            if (!messageCache.TryGetValue(key, out MethodInfo method))
            {
                for (Type t = type; t != null && method == null; t = t.BaseType)
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == message && m.GetParameters().Length == args.Length);
                messageCache[key] = method;
            }
            if (method == null) return null;
            try { return method.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); return null; }
        }

        // Live objects in scenes (prefab assets excluded), in creation order.
        internal static IEnumerable<GameObject> LiveObjects() { return objects.Where(g => !g.destroyed && !g.IsPrefab).ToArray(); }

        internal static SceneData SceneForNewObjects() { return SceneManager.loading ?? SceneManager.active; }

        internal static void EndSuspend()
        {
            suspend--;
            if (suspend == 0) foreach (GameObject go in LiveObjects()) if (go.transform._parent == null) Refresh(go);
        }

        internal static void Refresh(GameObject go)
        {
            if (suspend > 0 || go.destroyed) return;
            foreach (Component c in go.components.ToArray()) if (c is MonoBehaviour mb) RefreshBehaviour(mb);
            foreach (Transform child in go.transform._children.ToArray()) Refresh(child.gameObject);
        }

        internal static void RefreshBehaviour(MonoBehaviour mb)
        {
            if (suspend > 0 || mb.destroyed) return;
            GameObject go = mb.gameObject;
            if (!mb.awoken && go.IsLive) { mb.awoken = true; Call(mb, "Awake"); }
            if (mb.destroyed) return;
            bool live = go.IsLive, want = mb.awoken && mb.enabled && live;
            if (want && !mb.isOn) { mb.isOn = true; Call(mb, "OnEnable"); }
            else if (!want && mb.isOn) { mb.isOn = false; Call(mb, "OnDisable"); }
            if (!live) mb.StopAllCoroutines();
        }

        static bool Ready(Coroutine co)
        {
            switch (co.wait)
            {
                case null: return true;
                case WaitForSeconds _: return Time.timeAsDouble >= co.resumeAt;
                case WaitForEndOfFrame _: return false;
                case CustomYieldInstruction c:
                    try { return !c.keepWaiting; }
                    catch (Exception e) { Debug.LogException(e); co.done = true; return false; }
                case Coroutine c: return c.done;
                case AsyncOperation a: return a.isDone;
                default: return true;
            }
        }

        internal static void Step(Coroutine co)
        {
            co.lastFrame = Time.frameCount;
            object current;
            try
            {
                if (!co.routine.MoveNext()) { Finish(co); return; }
                current = co.routine.Current;
            }
            catch (Exception e) { Debug.LogException(e); co.done = true; return; }
            if (co.done) return;
            co.wait = current;
            if (current is WaitForSeconds w) co.resumeAt = Time.timeAsDouble + w.seconds;
            else if (current is IEnumerator nested && !(current is CustomYieldInstruction)) co.wait = co.owner.StartCoroutine(nested);
        }

        static void Finish(Coroutine co)
        {
            co.done = true;
            foreach (Coroutine waiter in coroutines.Where(c => c.wait == co && !c.done && !c.owner.destroyed && c.owner.gameObject.IsLive).ToList()) Step(waiter);
        }

        internal static void DestroyLater(Object obj, float t)
        {
            if ((object)obj == null || obj.destroyed) return;
            pendingDestroy.Add(new KeyValuePair<Object, double>(obj, Time.timeAsDouble + t));
        }

        internal static void DestroyNow(Object obj)
        {
            if ((object)obj == null || obj.destroyed) return;
            switch (obj)
            {
                case GameObject go: DestroyGameObject(go); break;
                case Transform _: Debug.LogError("Destroying the transform component is not allowed."); break;
                case Component c: DestroyComponent(c); break;
                case ScriptableObject so: Call(so, "OnDisable"); Call(so, "OnDestroy"); so.destroyed = true; break;
                default: obj.destroyed = true; break;
            }
        }

        static void DestroyGameObject(GameObject go)
        {
            if (go._destroying) return;
            var all = new List<GameObject>();
            Collect(go, all);
            foreach (GameObject g in all) g._destroying = true;
            var scripts = all.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
            foreach (MonoBehaviour mb in scripts) if (mb.isOn) { mb.isOn = false; Call(mb, "OnDisable"); }
            foreach (MonoBehaviour mb in scripts) if (mb.awoken) Call(mb, "OnDestroy");
            foreach (MonoBehaviour mb in scripts) mb.StopAllCoroutines();
            Transform t = go.transform;
            if (t._parent != null) { go._scene = go.SceneData; t._parent._children.Remove(t); t._parent = null; }
            foreach (GameObject g in all)
            {
                g.destroyed = true;
                foreach (Component c in g.components) c.destroyed = true;
            }
        }

        static void Collect(GameObject go, List<GameObject> all)
        {
            all.Add(go);
            foreach (Transform c in go.transform._children) Collect(c.gameObject, all);
        }

        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                if (mb.isOn) { mb.isOn = false; Call(mb, "OnDisable"); }
                if (mb.awoken) Call(mb, "OnDestroy");
                mb.StopAllCoroutines();
            }
            c.destroyed = true;
            c.gameObject.components.Remove(c);
        }

        internal static void DontDestroy(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go == null) return;
            if (go.transform._parent != null) { Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects."); return; }
            go._scene = SceneManager.dontDestroy;
        }

        sealed class MainThreadContext : SynchronizationContext
        {
            readonly ConcurrentQueue<KeyValuePair<SendOrPostCallback, object>> queue = new ConcurrentQueue<KeyValuePair<SendOrPostCallback, object>>();
            public override void Post(SendOrPostCallback d, object state) { queue.Enqueue(new KeyValuePair<SendOrPostCallback, object>(d, state)); }
            /// <summary>
            /// Send runs the callback at once on whatever thread calls it; Unity's main-thread
            /// context does this only on the main thread, and from any other thread it queues the
            /// work and blocks until the main thread has run it.
            /// </summary>
            public override void Send(SendOrPostCallback d, object state) { d(state); }
            public override SynchronizationContext CreateCopy() { return this; }
            public void Pump()
            {
                for (int n = queue.Count; n > 0 && queue.TryDequeue(out var work); n--)
                {
                    try { work.Key(work.Value); }
                    catch (Exception e) { Debug.LogException(e); }
                }
            }
        }
    }
}

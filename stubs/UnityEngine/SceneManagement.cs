// Stand-in for the Unity engine: UnityEngine.SceneManagement (scenes are builder callbacks registered with Engine).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    internal sealed class SceneData
    {
        public string name;
        public int handle;
        public bool loaded;
    }

    public struct Scene
    {
        internal SceneData data;
        internal Scene(SceneData data) { this.data = data; }
        public string name { get { return data?.name; } }
        public bool isLoaded { get { return data != null && data.loaded; } }
        public int handle { get { return data != null ? data.handle : 0; } }
        public bool IsValid() { return data != null; }
        public override bool Equals(object o) { return o is Scene s && s.data == data; }
        public override int GetHashCode() { return handle; }
    }

    public static class SceneManager
    {
        sealed class Pending { public SceneData scene; public LoadSceneMode mode; public AsyncOperation op; public bool unload; }

        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static List<SceneData> scenes = new List<SceneData>();
        static List<Pending> pending = new List<Pending>();
        internal static SceneData active, loading, dontDestroy;
        static int nextHandle;

        static SceneManager() { System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Engine).TypeHandle); }

        internal static void Reset()
        {
            builders.Clear();
            pending = new List<Pending>();
            loading = null;
            dontDestroy = new SceneData { name = "DontDestroyOnLoad", handle = -1, loaded = true };
            active = new SceneData { name = "", handle = ++nextHandle, loaded = true };
            scenes = new List<SceneData> { active };
        }

        internal static void Register(string name, Action build)
        {
            builders[name] = build;
        }

        public static int sceneCount { get { return scenes.Count; } }
        public static Scene GetSceneAt(int index) { return new Scene(scenes[index]); }
        public static Scene GetSceneByName(string name) { return new Scene(scenes.FirstOrDefault(s => s.name == name)); }
        public static Scene GetActiveScene() { return new Scene(active); }
        public static bool SetActiveScene(Scene scene)
        {
            if (!scene.isLoaded || !scenes.Contains(scene.data))
                throw new ArgumentException("SceneManager.SetActiveScene failed; scene '" + scene.name + "' is not loaded and therefore cannot be set active");
            active = scene.data;
            return true;
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) { LoadSceneAsync(sceneName, mode); }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            if (!builders.ContainsKey(sceneName))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings.");
                return null;
            }
            var sd = new SceneData { name = sceneName, handle = ++nextHandle };
            scenes.Add(sd);
            var p = new Pending { scene = sd, mode = mode, op = new AsyncOperation() };
            pending.Add(p);
            return p.op;
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName) { return UnloadSceneAsync(GetSceneByName(sceneName)); }
        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            if (!scene.IsValid()) throw new ArgumentException("Scene to unload is invalid");
            if (scenes.Count <= 1) { Debug.LogError("Unloading the last loaded scene is not supported."); return null; }
            var p = new Pending { scene = scene.data, op = new AsyncOperation(), unload = true };
            pending.Add(p);
            return p.op;
        }

        // Runs at the start of Engine.Frame: loads/unloads requested since the previous frame, in order.
        internal static void ProcessPending()
        {
            while (pending.Count > 0 && (pending[0].unload || pending[0].op.allowSceneActivation))
            {
                Pending p = pending[0];
                pending.RemoveAt(0);
                if (p.unload) Unload(p.scene);
                else Load(p.scene, p.mode);
                p.op.Complete();
            }
        }

        static void Unload(SceneData sd)
        {
            if (!scenes.Contains(sd)) return;
            foreach (GameObject go in Engine.LiveObjects())
                if (go.transform._parent == null && !go._prefab && go._scene == sd) Engine.DestroyNow(go);
            scenes.Remove(sd);
            sd.loaded = false;
            if (active == sd) active = scenes.FirstOrDefault(s => s.loaded) ?? scenes.FirstOrDefault();
        }

        static void Load(SceneData sd, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (SceneData other in scenes.ToArray()) if (other != sd) Unload(other);
                Time.LevelLoaded();
            }
            loading = sd;
            Engine.suspend++;
            try { builders[sd.name]?.Invoke(); }
            catch (Exception e) { Debug.LogException(e); }
            finally
            {
                loading = null;
                sd.loaded = true;
                if (mode == LoadSceneMode.Single || active == null || !active.loaded) active = sd;
                Engine.EndSuspend();
            }
        }
    }
}

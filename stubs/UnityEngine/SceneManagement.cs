// Stand-in for the Unity engine's UnityEngine.SceneManagement: scenes load empty (the host adds
// their objects), single loads unload the others, loads complete at the start of the next frame.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene
    {
        internal const int DontDestroyOnLoadHandle = -1;
        readonly int m_handle;
        internal Scene(int handle) { m_handle = handle; }
        internal int handle { get { return m_handle; } }
        SceneManager.SceneData Data { get { int h = m_handle; return SceneManager.s_scenes.FirstOrDefault(s => s.handle == h); } }
        public string name { get { return m_handle == DontDestroyOnLoadHandle ? "DontDestroyOnLoad" : Data?.name; } }
        public bool isLoaded { get { return Data != null; } }
        public GameObject[] GetRootGameObjects()
        {
            int h = m_handle;
            return Engine.LiveObjects().Where(go => go.transform.parent == null && go.m_scene == h).ToArray();
        }
        public static bool operator ==(Scene a, Scene b) { return a.m_handle == b.m_handle; }
        public static bool operator !=(Scene a, Scene b) { return a.m_handle != b.m_handle; }
        public override bool Equals(object o) { return o is Scene s && s == this; }
        public override int GetHashCode() { return m_handle; }
    }

    public static class SceneManager
    {
        internal class SceneData { public int handle; public string name; public int buildIndex; }
        class Pending { public string name; public LoadSceneMode mode; public AsyncOperation op; }

        internal static readonly List<SceneData> s_scenes = new List<SceneData>();
        static readonly List<Pending> s_pending = new List<Pending>();
        static int s_nextHandle = 1, s_active;
        /// <summary>The scenes of the build in order, for loads by index. Not a Unity member: the host may fill it.</summary>
        public static readonly List<string> buildScenes = new List<string>();

        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene> sceneUnloaded;
        public static event Action<Scene, Scene> activeSceneChanged;

        static SceneManager() { Reset(); }

        internal static int ActiveHandle { get { return s_active; } }

        internal static void Reset()
        {
            s_scenes.Clear(); s_pending.Clear();
            s_scenes.Add(new SceneData { handle = s_nextHandle, name = "Main", buildIndex = 0 });
            s_active = s_nextHandle++;
        }

        public static int sceneCount { get { return s_scenes.Count; } }
        public static Scene GetActiveScene() { return new Scene(s_active); }
        public static bool SetActiveScene(Scene scene)
        {
            if (!scene.isLoaded) return false;
            Scene old = GetActiveScene();
            s_active = scene.handle;
            activeSceneChanged?.Invoke(old, scene);
            return true;
        }
        public static Scene GetSceneAt(int index) { return new Scene(s_scenes[index].handle); }
        public static Scene GetSceneByName(string name)
        {
            SceneData d = s_scenes.FirstOrDefault(s => s.name == name);
            return new Scene(d != null ? d.handle : 0);
        }

        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
        public static void LoadScene(string sceneName, LoadSceneMode mode) { LoadSceneAsync(sceneName, mode); }
        public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }
        /// <summary>
        /// Any name is queued and later loaded as an empty scene, even one not in buildScenes,
        /// where Unity logs an error and loads nothing for a scene it cannot find in the build.
        /// </summary>
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            var p = new Pending { name = sceneName, mode = mode, op = new AsyncOperation() };
            s_pending.Add(p);
            return p.op;
        }

        /// <summary>
        /// The scene is removed at once and the operation is already complete when returned, and
        /// even the last loaded scene may go, whereas Unity unloads over later frames and refuses
        /// to unload the last loaded scene.
        /// </summary>
        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            var op = new AsyncOperation();
            Unload(scene.handle);
            op.Complete();
            return op;
        }

        static void Unload(int handle)
        {
            SceneData d = s_scenes.FirstOrDefault(s => s.handle == handle);
            if (d == null) return;
            foreach (GameObject go in new Scene(handle).GetRootGameObjects()) Engine.DestroyNow(go);
            s_scenes.Remove(d);
            if (s_active == handle && s_scenes.Count > 0) s_active = s_scenes[0].handle;
            sceneUnloaded?.Invoke(new Scene(handle));
        }

        /// <summary>Completes the loads asked for so far; Engine calls it at the start of a frame.</summary>
        internal static void ProcessPending()
        {
            foreach (Pending p in s_pending.ToArray())
            {
                if (!p.op.allowSceneActivation) continue;
                s_pending.Remove(p);
                if (p.mode == LoadSceneMode.Single)
                    foreach (SceneData d in s_scenes.ToArray()) Unload(d.handle);
                var data = new SceneData { handle = s_nextHandle++, name = p.name, buildIndex = buildScenes.IndexOf(p.name) };
                s_scenes.Add(data);
                if (p.mode == LoadSceneMode.Single) { s_active = data.handle; Time.levelLoadTime = Time.time; }
                p.op.Complete();
                sceneLoaded?.Invoke(new Scene(data.handle), p.mode);
            }
        }
    }
}

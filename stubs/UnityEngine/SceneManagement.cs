// Stand-in for Unity's engine: scenes registered by the host and loaded by name.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    internal class SceneData
    {
        public string name;
    }

    public struct Scene
    {
        internal SceneData data;

        internal Scene(SceneData data) { this.data = data; }

        public string name { get { return data != null ? data.name : null; } }
        public GameObject[] GetRootGameObjects()
        {
            SceneData d = data;
            return GameObject.all.Where(g => g.sceneData == d && g.transform.parentField == null).ToArray();
        }
        public override bool Equals(object other) { return other is Scene && ((Scene)other).data == data; }
        public override int GetHashCode() { return data != null ? data.GetHashCode() : 0; }
    }

    public static class SceneManager
    {
        class Pending
        {
            public string name;
            public LoadSceneMode mode;
            public AsyncOperation operation;
        }

        static List<KeyValuePair<string, Action>> registered = new List<KeyValuePair<string, Action>>();
        static List<SceneData> loaded = new List<SceneData>();
        static List<Pending> pending = new List<Pending>();
        static SceneData active;
        static SceneData building;
        static SceneData dontDestroy;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        // Host: a scene's build creates its root objects
        public static void RegisterScene(string name, Action build)
        {
            registered.RemoveAll(r => r.Key == name);
            registered.Add(new KeyValuePair<string, Action>(name, build));
        }

        public static Scene GetActiveScene() { return new Scene(Active()); }
        public static int sceneCount { get { return loaded.Count; } }
        public static Scene GetSceneAt(int index) { return new Scene(loaded[index]); }

        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
        public static void LoadScene(string sceneName, LoadSceneMode mode) { Queue(sceneName, mode); }
        public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) { return Queue(sceneName, mode); }
        public static AsyncOperation UnloadSceneAsync(string sceneName) { return UnloadSceneAsync(new Scene(loaded.FirstOrDefault(s => s.name == sceneName))); }
        /// <summary>
        /// The unload happens at once, and the operation is completed before it is returned, unlike
        /// Unity, where an unload finishes over later frames.
        /// </summary>
        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            if (scene.data == null || !loaded.Contains(scene.data)) return null;
            AsyncOperation op = new AsyncOperation();
            Unload(scene.data);
            op.Complete();
            return op;
        }

        static AsyncOperation Queue(string name, LoadSceneMode mode)
        {
            if (name == null || !registered.Any(r => r.Key == name))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been registered.");
                return null;
            }
            AsyncOperation op = new AsyncOperation();
            pending.Add(new Pending { name = name, mode = mode, operation = op });
            return op;
        }

        // End of frame: the queued loads happen (an async one waits for allowSceneActivation)
        internal static void ProcessPending()
        {
            // loads asked for while these load wait for the next frame
            int count = pending.Count;
            while (count-- > 0)
            {
                Pending p = pending[0];
                if (!p.operation.allowSceneActivation)
                {
                    p.operation.progress = 0.9f;
                    return;
                }
                pending.RemoveAt(0);
                Load(p.name, p.mode);
                p.operation.Complete();
            }
        }

        static void Load(string name, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (SceneData s in loaded.ToArray()) Unload(s);
            }
            int index = registered.FindIndex(r => r.Key == name);
            SceneData scene = new SceneData { name = name };
            loaded.Add(scene);
            if (mode == LoadSceneMode.Single || active == null) active = scene;
            SceneData before = building;
            building = scene;
            EngineLoop.Deferred(registered[index].Value, Serializer.FillReferences);
            building = before;
            if (sceneLoaded != null)
            {
                try { sceneLoaded(new Scene(scene), mode); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }

        static void Unload(SceneData scene)
        {
            GameObject[] roots = new Scene(scene).GetRootGameObjects();
            // As in Unity, every object of the scene gets OnDisable before any gets OnDestroy.
            foreach (GameObject go in roots) if (!go.destroyed && go.activeInHierarchy) EngineLoop.ActivationChanged(go, false);
            foreach (GameObject go in roots)
            {
                if (!go.destroyed) EngineLoop.DestroyNow(go);
            }
            loaded.Remove(scene);
            if (active == scene) active = loaded.FirstOrDefault();
        }

        static SceneData Active()
        {
            if (active == null)
            {
                // With no scene loaded, asking for the active scene creates an unnamed one and
                // adds it to the loaded list, so sceneCount can grow from a query alone.
                active = new SceneData { name = "" };
                loaded.Add(active);
            }
            return active;
        }

        internal static SceneData SceneForNewObject() { return building ?? Active(); }

        internal static void MoveToDontDestroy(GameObject root)
        {
            if (dontDestroy == null) dontDestroy = new SceneData { name = "DontDestroyOnLoad" };
            root.sceneData = dontDestroy;
        }

        internal static void Reset()
        {
            registered.Clear();
            loaded.Clear();
            pending.Clear();
            active = building = dontDestroy = null;
            sceneLoaded = null;
        }
    }
}

// Stand-in for the Unity engine's scene management (UnityEngine.SceneManagement): only the members this
// project calls, under Unity's names. There are no scene files: a load makes an empty scene and raises
// sceneLoaded, where the host puts in what the file would hold.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    internal class SceneData
    {
        public string name;
        public bool loaded = true;
    }

    public struct Scene
    {
        internal SceneData data_;

        public string name => data_?.name;

        public bool IsValid() => data_ != null && data_.loaded;

        public GameObject[] GetRootGameObjects()
        {
            SceneData data = data_;
            return Engine.objects_.Where(o => o.transform.parent == null && o.scene_ == data).ToArray();
        }
    }

    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public enum UnloadSceneOptions
    {
        None
    }

    public struct LoadSceneParameters
    {
        public LoadSceneMode loadSceneMode;

        public LoadSceneParameters(LoadSceneMode mode)
        {
            loadSceneMode = mode;
        }
    }

    /// <summary>
    /// Loads and unloads finish on the frame after they are asked for; the first scene loaded is the
    /// active one, where new objects go.
    /// </summary>
    public static class SceneManager
    {
        internal static readonly List<SceneData> scenes_ = new List<SceneData>();
        internal static SceneData loading_;
        private static readonly List<(AsyncOperation operation, Action action)> pending_ = new List<(AsyncOperation, Action)>();

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetSceneByName(string name) => new Scene { data_ = scenes_.Find(s => s.name == name) };

        public static Scene GetActiveScene() => new Scene { data_ = scenes_.FirstOrDefault() };

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneParameters parameters)
        {
            // The mode is only passed on to sceneLoaded: a Single load here leaves the scenes
            // already loaded in place, while Unity unloads them.
            return Later(() =>
            {
                loading_ = new SceneData { name = sceneName };
                scenes_.Add(loading_);
                sceneLoaded?.Invoke(new Scene { data_ = loading_ }, parameters.loadSceneMode);
                GameObject[] roots = new Scene { data_ = loading_ }.GetRootGameObjects();
                loading_ = null;
                // Awake runs here, after sceneLoaded, while Unity wakes a scene's objects before
                // it raises sceneLoaded.
                Array.ForEach(roots, Engine.Wake);
            });
        }

        public static AsyncOperation UnloadSceneAsync(Scene scene, UnloadSceneOptions options)
        {
            return Later(() =>
            {
                foreach (GameObject gameObject in Engine.objects_.Where(o => o.Scene == scene.data_).ToArray())
                {
                    Engine.Destroy(gameObject);
                }
                scene.data_.loaded = false;
                scenes_.Remove(scene.data_);
            });
        }

        public static void MoveGameObjectToScene(GameObject go, Scene scene)
        {
            go.scene_ = scene.data_;
        }

        private static AsyncOperation Later(Action action)
        {
            AsyncOperation operation = new AsyncOperation();
            pending_.Add((operation, action));
            return operation;
        }

        internal static void Complete()
        {
            var due = pending_.ToArray();
            pending_.Clear();
            foreach (var (operation, action) in due)
            {
                action();
                operation.isDone = true;
            }
        }

        internal static void Reset()
        {
            scenes_.Clear();
            pending_.Clear();
            sceneLoaded = null;
        }
    }
}

// Stands in for UnityEngine.Resources and SceneManagement: assets read from Assets/Resources, scenes built from registered files.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly string[] TextExtensions = { ".txt", ".csv", ".json", ".bytes", ".xml", ".html", ".htm", ".yaml", "" };
        static readonly Dictionary<(string, Type), Object> s_Cache = new Dictionary<(string, Type), Object>();

        internal static void Forget() { s_Cache.Clear(); }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
        public static Object Load(string path, Type systemTypeInstance)
        {
            var type = systemTypeInstance;
            if (s_Cache.TryGetValue((path, type), out var cached) && cached) return cached;
            var asset = Read(path, type);
            if (asset != null) s_Cache[(path, type)] = asset;
            return asset;
        }
        public static ResourceRequest LoadAsync<T>(string path) where T : Object { return new ResourceRequest(path, typeof(T)); }
        /// <summary>
        /// Nothing is unloaded here and the load cache keeps its entries, whereas Unity frees
        /// assets that nothing references any more.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(1, null); }

        // A prefab or text file when there is one; else null for data and scripted prefabs, a blank asset for art.
        static Object Read(string path, Type type)
        {
            var file = Path.Combine(EngineLoop.AssetsPath, "Resources", path);
            string name = Path.GetFileName(path);
            bool component = typeof(Component).IsAssignableFrom(type), any = type == typeof(Object);
            if ((any || component || type == typeof(GameObject)) && File.Exists(file + ".prefab"))
            {
                var prefab = Serialization.Load(File.ReadAllText(file + ".prefab"), path + ".prefab").FirstOrDefault();
                if (prefab != null) prefab.m_Name = name;
                return component ? prefab?.GetComponent(type) : prefab;
            }
            if (any || type == typeof(TextAsset))
            {
                var text = TextExtensions.Select(e => file + e).FirstOrDefault(File.Exists);
                if (text != null) return new TextAsset(File.ReadAllBytes(text)) { m_Name = name };
            }
            if (type == typeof(TextAsset) || type.IsAbstract || component) return null;
            // Unity's Resources.Load returns null when no asset exists at the path, but from here
            // on this stub makes an empty object named after the path's last part.
            if (any || type == typeof(GameObject)) return new GameObject(name, typeof(RectTransform), true);
            var blank = (Object)Activator.CreateInstance(type, true);
            blank.m_Name = name;
            if (blank is Material material) material.mainTexture = new Texture2D { m_Name = name };
            return blank;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        static readonly Dictionary<string, string> s_Registered = new Dictionary<string, string>();
        static Scene s_Active;

        internal static void Register(string name, string file) { s_Registered[name] = file; }
        internal static void Forget() { s_Registered.Clear(); s_Active = default; }

        /// <summary>
        /// Before the first scene load this returns a default Scene whose name is null, whereas a
        /// running Unity game always has an active scene.
        /// </summary>
        public static Scene GetActiveScene() { return s_Active; }
        public static void LoadScene(string sceneName) { Begin(sceneName, 0); }
        public static AsyncOperation LoadSceneAsync(string sceneName) { return Begin(sceneName, 3); }

        // Every root not kept is destroyed, then the registered file's roots are built and woken.
        static AsyncOperation Begin(string sceneName, int frames)
        {
            if (!s_Registered.TryGetValue(sceneName, out var file))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings.");
                return null;
            }
            return new AsyncOperation(frames, () =>
            {
                foreach (var root in EngineLoop.Roots().Where(r => !r.m_Kept)) EngineLoop.DestroyNow(root);
                var roots = Serialization.Load(File.ReadAllText(file), file);
                s_Active = new Scene { name = sceneName };
                foreach (var root in roots) root.m_Template = false;
                foreach (var root in roots) root.RefreshHierarchy();
            });
        }
    }
}

namespace UnityEngine
{
    public static partial class EngineLoop
    {
        public static void RegisterScene(string name, string sceneFile) { SceneManagement.SceneManager.Register(name, sceneFile); }
    }
}

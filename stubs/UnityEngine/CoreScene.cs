// Stand-in for the engine's scene loading and resources, written for this project. A scene is
// built by the builder that the start program registered under its name; Resources reads text
// files from the Resources folder beside the program, prefabs the start registered, and
// otherwise gives a blank placeholder of the asked type.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        internal string m_Name;
        internal int m_Index;
        internal bool m_Loaded;
        public string name { get { return m_Name; } }
        public int buildIndex { get { return m_Index; } }
        public bool isLoaded { get { return m_Loaded; } }
        public bool IsValid() { return m_Name != null; }
        public static bool operator ==(Scene a, Scene b) { return a.m_Name == b.m_Name && a.m_Loaded == b.m_Loaded; }
        public static bool operator !=(Scene a, Scene b) { return !(a == b); }
        public override bool Equals(object other) { return other is Scene && this == (Scene)other; }
        public override int GetHashCode() { return (m_Name ?? "").GetHashCode(); }
    }

    public static class SceneManager
    {
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static readonly List<string> order = new List<string>();
        static Scene active = new Scene { m_Name = "", m_Index = -1, m_Loaded = true };
        static string pending;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        /// <summary>The start program's registry: what builds the scene of that name.</summary>
        public static void RegisterBuilder(string sceneName, Action builder)
        {
            if (!builders.ContainsKey(sceneName)) order.Add(sceneName);
            builders[sceneName] = builder;
        }

        public static Scene GetActiveScene() { return active; }
        public static Scene GetSceneByName(string name)
        {
            // Unity searches only the loaded scenes and gives an invalid Scene for any other name;
            // here any registered name gives a valid Scene, marked as not loaded, with its
            // registration order as build index.
            if (name == active.m_Name) return active;
            return new Scene { m_Name = builders.ContainsKey(name) ? name : null, m_Index = order.IndexOf(name), m_Loaded = false };
        }
        public static int sceneCountInBuildSettings { get { return order.Count; } }

        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
        /// <summary>
        /// The mode argument is ignored here: every load replaces the scene and is reported as
        /// Single, whereas Unity's Additive mode keeps the loaded scenes and adds the new one.
        /// </summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            if (!builders.ContainsKey(sceneName))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            pending = sceneName;
        }
        public static void LoadScene(int sceneBuildIndex) { LoadScene(order[sceneBuildIndex]); }

        /// <summary>Loads at once what LoadScene asked for (the engine does it at the end of the frame).</summary>
        public static void ProcessPendingLoad()
        {
            if (pending == null) return;
            var name = pending;
            pending = null;
            EngineLoop.ClearScene();
            active = new Scene { m_Name = name, m_Index = order.IndexOf(name), m_Loaded = true };
            EngineLoop.Suspend();
            try { builders[name](); }
            finally { EngineLoop.Resume(); }
            Time.LevelLoaded();
            if (sceneLoaded != null) sceneLoaded(active, LoadSceneMode.Single);
        }

        internal static void Reset()
        {
            pending = null;
            sceneLoaded = null;
            active = new Scene { m_Name = "", m_Index = -1, m_Loaded = true };
        }
    }
}

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly string m_Text;
        public TextAsset() : this("") { }
        public TextAsset(string text) { m_Text = text; }
        public string text { get { return m_Text; } }
        /// <summary>
        /// Unity gives the raw bytes of the asset file; here the text is encoded as UTF-8 again, so
        /// the result can differ from the bytes of the file.
        /// </summary>
        public byte[] bytes { get { return System.Text.Encoding.UTF8.GetBytes(m_Text); } }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>();
        static readonly Dictionary<string, Object> placeholders = new Dictionary<string, Object>();

        /// <summary>Folder that stands for the game's Resources folders.</summary>
        public static string RootPath = Path.Combine(AppContext.BaseDirectory, "Resources");

        /// <summary>The start program registers prefabs and assets under their Resources path.</summary>
        public static void Register(string path, Object asset) { registered[path] = asset; }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        public static Object Load(string path, Type systemTypeInstance)
        {
            Object asset;
            if (registered.TryGetValue(path, out asset) && systemTypeInstance.IsInstanceOfType(asset)) return asset;
            string file = Path.Combine(RootPath, path + ".txt");
            if ((systemTypeInstance == typeof(Object) || systemTypeInstance == typeof(TextAsset)) && File.Exists(file))
                return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
            // Unity returns null for a path with no asset of the asked type; here a placeholder is
            // built instead, and it is cached per type and path.
            return Placeholder(path, systemTypeInstance);
        }

        public static T[] LoadAll<T>(string path) where T : Object { return LoadAll(path, typeof(T)).Cast<T>().ToArray(); }
        /// <summary>
        /// Non-text files are not skipped as unknown assets: each one becomes a placeholder of the
        /// asked type, sorted by ordinal file name.
        /// </summary>
        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            var dir = Path.Combine(RootPath, path);
            var found = new List<Object>();
            if (Directory.Exists(dir))
                foreach (var f in Directory.GetFiles(dir).OrderBy(f => f, StringComparer.Ordinal))
                {
                    var rel = path + "/" + Path.GetFileNameWithoutExtension(f);
                    found.Add(f.EndsWith(".txt") && systemTypeInstance.IsAssignableFrom(typeof(TextAsset))
                        ? new TextAsset(File.ReadAllText(f)) { name = Path.GetFileNameWithoutExtension(f) }
                        : Placeholder(rel, systemTypeInstance));
                }
            return found.ToArray();
        }

        static Object Placeholder(string path, Type type)
        {
            string key = type.FullName + ":" + path;
            Object o;
            if (placeholders.TryGetValue(key, out o) && o) return o;
            string shortName = path.Substring(path.LastIndexOf('/') + 1);
            if (type == typeof(GameObject)) o = EngineLoop.MakePrefab(new GameObject(shortName));
            else if (typeof(Component).IsAssignableFrom(type)) o = EngineLoop.MakePrefab(new GameObject(shortName)).AddComponent(type);
            else { o = (Object)Activator.CreateInstance(type, true); o.name = shortName; }
            placeholders[key] = o;
            return o;
        }

        /// <summary>
        /// Unity starts an unload and returns an AsyncOperation; this stub returns nothing and
        /// frees nothing.
        /// </summary>
        public static void UnloadUnusedAssets() { }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
}

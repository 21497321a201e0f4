// Stand-in for the Unity engine's services: Instantiate's copy of a hierarchy, Time, Input, Debug,
// PlayerPrefs, Application, WWW, Resources and the asset types the game loads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static partial class Engine
    {
        /// <summary>Copies a whole hierarchy with every component's fields; references inside it point at the copies.</summary>
        internal static Object Clone(Object theOriginal)
        {
            if (theOriginal is Component c)
            {
                GameObject copyGO = (GameObject)Clone(c.gameObject);
                return copyGO.components[c.gameObject.components.IndexOf(c)];
            }
            GameObject src = (GameObject)theOriginal;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<(Component, Component)>();
            suspend++;
            GameObject copy;
            try
            {
                copy = CloneTree(src, null, map, pairs);
                copy.name = src.name + "(Clone)";
                foreach ((Component from, Component to) in pairs)
                {
                    if (from is Behaviour b) ((Behaviour)to).enabled = b.enabled;
                    CopyFields(from, to, from.GetType(), map);
                }
            }
            finally { suspend--; }
            if (0 == suspend && copy.activeInHierarchy) Activate(copy);
            return copy;
        }

        static GameObject CloneTree(GameObject theSrc, Transform theParent, Dictionary<object, object> theMap, List<(Component, Component)> thePairs)
        {
            GameObject go = new GameObject(theSrc.name);
            go.tag = theSrc.tag;
            go.active = theSrc.active;
            theMap[theSrc] = go;
            theMap[theSrc.transform] = go.transform;
            if (!(theParent is null)) go.transform.SetParent(theParent);
            go.transform.localPosition = theParent is null ? theSrc.transform.position : theSrc.transform.localPosition;
            go.transform.localRotation = theParent is null ? theSrc.transform.rotation : theSrc.transform.localRotation;
            go.transform.localScale = theSrc.transform.localScale;
            foreach (Component c in theSrc.components)
            {
                if (c is Transform) continue;
                Component nc = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(nc);
                theMap[c] = nc;
                thePairs.Add((c, nc));
            }
            foreach (Transform child in theSrc.transform.children.ToList()) CloneTree(child.gameObject, go.transform, theMap, thePairs);
            return go;
        }

        static void CopyFields(object theFrom, object theTo, Type theType, Dictionary<object, object> theMap)
        {
            for (Type t = theType; null != t && typeof(MonoBehaviour) != t && typeof(Behaviour) != t && typeof(Component) != t && typeof(object) != t; t = t.BaseType)
            {
                // Every instance field is copied, private and NonSerialized ones too, except
                // readonly and delegate fields, whereas Unity's Instantiate copies only serialized
                // fields.
                foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (f.IsInitOnly || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    f.SetValue(theTo, CopyValue(f.GetValue(theFrom), theMap));
                }
            }
        }

        static object CopyValue(object theValue, Dictionary<object, object> theMap)
        {
            if (theValue is null) return null;
            if (theValue is Object o) return theMap.TryGetValue(o, out object mapped) ? mapped : o;
            Type t = theValue.GetType();
            if (t.IsValueType || theValue is string) return theValue;
            if (theValue is Array a)
            {
                Array na = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), theMap), i);
                return na;
            }
            if (t.IsGenericType && typeof(List<>) == t.GetGenericTypeDefinition())
            {
                IList nl = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)theValue) nl.Add(CopyValue(item, theMap));
                return nl;
            }
            if (t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t))
            {
                object n = Activator.CreateInstance(t, true);
                CopyFields(theValue, n, t, theMap);
                return n;
            }
            // Other reference types, such as a Dictionary or a class without the Serializable
            // attribute, end up shared by original and copy here, whereas Unity does not serialize
            // them, so its copy keeps what its own field initializers give.
            return theValue;
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; } = Engine.FrameTime;
        /// <summary>
        /// Only the engine can set it in this stub, whereas Unity lets scripts set
        /// Time.fixedDeltaTime.
        /// </summary>
        public static float fixedDeltaTime { get; internal set; } = Engine.FrameTime;
        public static float timeScale { get; set; } = 1f;
        public static float time { get; internal set; }
    }

    public enum KeyCode
    {
        /// <summary>
        /// Only a few keys, numbered from 0 in the order listed, unlike Unity, whose KeyCode values
        /// follow character codes (Space is 32, A is 97).
        /// </summary>
        None, A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z, Space, Escape, Return
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> upNow = new HashSet<KeyCode>();

        /// <summary>True during the frame after the host released the key.</summary>
        public static bool GetKeyUp(KeyCode key) { return upNow.Contains(key); }

        /// <summary>Host side: the key is released in the next frame.</summary>
        public static void ReleaseKey(KeyCode key) { upNow.Add(key); }

        internal static void EndFrame() { upNow.Clear(); }
        internal static void Clear() { upNow.Clear(); }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine("[log] " + message); }
        public static void LogWarning(object message) { Console.WriteLine("[warning] " + message); }

        public static void LogError(object message)
        {
            Engine.Errors++;
            Console.WriteLine("[error] " + message);
        }

        public static void LogException(Exception exception)
        {
            Engine.Errors++;
            Console.WriteLine("[exception] " + exception);
        }
    }

    /// <summary>Key-value settings kept in a file under persistentDataPath.</summary>
    public static class PlayerPrefs
    {
        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        /// <summary>
        /// Every read goes to the file and every SetInt rewrites it at once, whereas Unity keeps
        /// the values in memory until PlayerPrefs.Save or quit.
        /// </summary>
        static Dictionary<string, string> Read()
        {
            if (!File.Exists(FilePath)) return new Dictionary<string, string>();
            return File.ReadAllLines(FilePath).Select(l => l.Split(new[] { '=' }, 2)).Where(p => p.Length == 2).ToDictionary(p => p[0], p => p[1]);
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Read().TryGetValue(key, out string v) && int.TryParse(v, out int i) ? i : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Dictionary<string, string> all = Read();
            all[key] = value.ToString();
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllLines(FilePath, all.Select(p => p.Key + "=" + p.Value));
        }
    }

    public static class Application
    {
        /// <summary>The save folder; the host sets it from its first argument.</summary>
        public static string persistentDataPath { get; set; } = Path.Combine(Environment.CurrentDirectory, "save");
        public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }

        /// <summary>Prints the address; nothing is opened.</summary>
        public static void OpenURL(string url) { Console.WriteLine("[OpenURL] " + url); }
    }

    public class WWW
    {
        /// <summary>
        /// Only the address is kept; unlike Unity's WWW, no request is made, so nothing is
        /// downloaded.
        /// </summary>
        public WWW(string theUrl) { url = theUrl; }
        public string url { get; }
    }

    public class TextAsset : Object
    {
        public TextAsset(string theText) { text = theText; }
        public string text { get; }
    }

    /// <summary>A blank placeholder image: only its name.</summary>
    public class Sprite : Object
    {
        public Sprite(string theName) { name = theName; }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>();

        /// <summary>Host side: makes an asset (a prefab) loadable under a path.</summary>
        public static void Register(string path, Object asset) { registered[path] = asset; }

        /// <summary>A registered asset, or a TextAsset read from the Resources folder beside the game.</summary>
        public static Object Load(string path)
        {
            if (registered.TryGetValue(path, out Object asset)) return asset;
            foreach (string ext in new[] { ".json", ".txt", ".bytes" })
            {
                string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ext);
                if (File.Exists(file)) return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
            }
            return null;
        }

        public static T Load<T>(string path) where T : Object { return Load(path) as T; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        /// <summary>
        /// One type here, whereas Unity's RequireComponent takes up to three.
        /// </summary>
        public readonly Type type;
        public RequireComponent(Type requiredComponent) { type = requiredComponent; }
    }
}

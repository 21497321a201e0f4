// Stand-in for the Unity engine's player loop, scene manager and message calls. The host steps it:
// it registers a builder per scene, loads a first scene, and advances time in fixed frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static partial class Engine
    {
        public const float FrameTime = 0.02f;

        static readonly List<GameObject> roots = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<(Type, string, bool), MethodInfo> methodCache = new Dictionary<(Type, string, bool), MethodInfo>();
        static int suspend;
        static string pendingScene;
        static string pendingAsyncScene;
        static AsyncOperation pendingAsyncOp;

        /// <summary>Name of the scene loaded last.</summary>
        public static string ActiveScene { get; private set; }

        /// <summary>Errors and exceptions logged since the last Reset (the engine logs what a script throws and goes on).</summary>
        public static int Errors { get; internal set; }

        public static List<GameObject> Roots { get { return roots.ToList(); } }

        // ============== host side ============== //

        public static void RegisterScene(string theName, Action theBuilder) { scenes[theName] = theBuilder; }

        /// <summary>Runs a builder: objects it creates get Awake/OnEnable only after it returns, as a scene file's would.</summary>
        public static void Build(Action theBuilder)
        {
            suspend++;
            try { theBuilder(); }
            finally { suspend--; }
            if (suspend > 0) return;
            foreach (GameObject root in roots.ToList())
            {
                if (root.activeInHierarchy) Activate(root);
            }
        }

        /// <summary>Turns an object into an asset (a prefab): out of every scene, never awake, only copied.</summary>
        public static GameObject MakeAsset(GameObject theGO)
        {
            theGO.asset = true;
            roots.Remove(theGO);
            return theGO;
        }

        /// <summary>Loads a scene at once (the first scene of a start).</summary>
        public static void LoadScene(string theName)
        {
            if (!scenes.TryGetValue(theName, out Action builder))
            {
                Debug.LogError("Scene '" + theName + "' is not registered");
                return;
            }
            foreach (GameObject root in roots.ToList())
            {
                if (!root.dontDestroy) Destroy(root);
            }
            ActiveScene = theName;
            Build(builder);
        }

        /// <summary>Advances the given seconds of unscaled time in fixed frames.</summary>
        public static void Step(float theSeconds)
        {
            int frames = Math.Max(1, (int)Math.Round(theSeconds / FrameTime));
            for (int i = 0; i < frames; i++) Frame();
        }

        /// <summary>Destroys everything, the objects kept across loads included, and clears the loop.</summary>
        public static void Reset()
        {
            foreach (GameObject root in roots.ToList()) Destroy(root);
            coroutines.Clear();
            pendingScene = pendingAsyncScene = null;
            pendingAsyncOp = null;
            Time.timeScale = 1;
            Input.Clear();
            ActiveScene = null;
            Errors = 0;
        }

        /// <summary>Finds an object by a path from a scene root ("UI Root/PlayMenu/UIBtn_Drive"), inactive ones
        /// included; a part "#n" is the n-th child (from 0).</summary>
        public static GameObject Find(string thePath)
        {
            string[] parts = thePath.Split('/');
            foreach (GameObject root in roots.ToList())
            {
                if (root.name != parts[0]) continue;
                Transform t = root.transform;
                for (int i = 1; i < parts.Length && !(t is null); i++)
                {
                    t = parts[i].StartsWith("#") && int.TryParse(parts[i].Substring(1), out int n)
                        ? (n < t.childCount ? t.GetChild(n) : null)
                        : t.Find(parts[i]);
                }
                if (!(t is null)) return t.gameObject;
            }
            return null;
        }

        public static void Frame()
        {
            // Every frame lasts a fixed 0.02 s and runs FixedUpdate exactly once while timeScale
            // is above 0, unlike Unity, which runs FixedUpdate zero or more times per frame to
            // keep it in step with scaled time.
            Time.deltaTime = FrameTime * Time.timeScale;
            Time.fixedDeltaTime = FrameTime;
            foreach (MonoBehaviour mb in behaviours.ToList())
            {
                if (!mb.started && mb.live && !mb.destroyed && mb.gameObject.activeInHierarchy)
                {
                    mb.started = true;
                    Call(mb, "Start", null);
                }
            }
            if (Time.timeScale > 0)
            {
                CallAll("FixedUpdate");
                Resume(true);
            }
            CallAll("Update");
            Resume(false);
            Input.EndFrame();
            Time.time += Time.deltaTime;
            if (null != pendingScene)
            {
                string name = pendingScene;
                pendingScene = null;
                LoadScene(name);
            }
            // An async load finishes at the end of the frame that asked for it, with progress
            // going straight from 0 to 1, whereas Unity's load can span several frames with
            // progress in between.
            if (null != pendingAsyncScene)
            {
                string name = pendingAsyncScene;
                AsyncOperation op = pendingAsyncOp;
                pendingAsyncScene = null;
                LoadScene(name);
                op.isDone = true;
                op.progress = 1f;
            }
        }

        // ============== scene manager ============== //

        internal static void RequestLoad(string theName) { pendingScene = theName; }

        internal static AsyncOperation RequestLoadAsync(string theName)
        {
            pendingAsyncScene = theName;
            pendingAsyncOp = new AsyncOperation();
            return pendingAsyncOp;
        }

        // ============== lifecycle ============== //

        internal static void Created(GameObject theGO) { roots.Add(theGO); }

        internal static void ComponentAdded(Component theComponent)
        {
            if (theComponent is MonoBehaviour mb && 0 == suspend && mb.gameObject.activeInHierarchy) Wake(mb);
        }

        internal static void HierarchyChanged(GameObject theGO, bool theWasActive)
        {
            if (0 < suspend) return;
            bool now = theGO.activeInHierarchy;
            if (now && !theWasActive) Activate(theGO);
            else if (!now && theWasActive) Deactivate(theGO);
        }

        internal static void ParentChanged(GameObject theGO, bool theWasActive)
        {
            roots.Remove(theGO);
            if (theGO.transform.parent is null && !theGO.asset && !theGO.destroyed) roots.Add(theGO);
            HierarchyChanged(theGO, theWasActive);
        }

        internal static void EnabledChanged(MonoBehaviour theMB)
        {
            if (0 < suspend || !theMB.awoken || !theMB.gameObject.activeInHierarchy) return;
            if (theMB.enabled && !theMB.live)
            {
                theMB.live = true;
                Call(theMB, "OnEnable", null);
            }
            else if (!theMB.enabled && theMB.live)
            {
                theMB.live = false;
                Call(theMB, "OnDisable", null);
            }
        }

        static void Activate(GameObject theGO)
        {
            if (0 < suspend || !theGO.activeInHierarchy) return;
            foreach (Component c in theGO.components.ToList())
            {
                if (c is MonoBehaviour mb) Wake(mb);
            }
            foreach (Transform child in theGO.transform.children.ToList()) Activate(child.gameObject);
        }

        static void Wake(MonoBehaviour theMB)
        {
            if (theMB.destroyed) return;
            if (!theMB.awoken)
            {
                theMB.awoken = true;
                behaviours.Add(theMB);
                Call(theMB, "Awake", null);
            }
            if (theMB.enabled && !theMB.live && !theMB.destroyed && theMB.gameObject.activeInHierarchy)
            {
                theMB.live = true;
                Call(theMB, "OnEnable", null);
            }
        }

        static void Deactivate(GameObject theGO)
        {
            foreach (Component c in theGO.components.ToList())
            {
                if (c is MonoBehaviour mb) Disable(mb);
            }
            foreach (Transform child in theGO.transform.children.ToList())
            {
                if (child.gameObject.activeSelf) Deactivate(child.gameObject);
            }
        }

        internal static void DontDestroy(Object theTarget)
        {
            GameObject go = theTarget as GameObject ?? ((Component)theTarget).gameObject;
            // Marks the root of whatever object is passed in, whereas Unity's DontDestroyOnLoad
            // works only on root objects and warns for a child.
            go.transform.root.gameObject.dontDestroy = true;
        }

        internal static void Destroy(Object theObject)
        {
            // Takes effect at once, like Unity's DestroyImmediate, whereas Unity's Destroy waits
            // until the end of the frame, so here OnDisable and OnDestroy can run inside the
            // caller.
            if (theObject is null || theObject.destroyed) return;
            if (theObject is Transform t) theObject = t.gameObject;
            if (theObject is GameObject go)
            {
                if (go.activeInHierarchy) Deactivate(go);
                DestroyTree(go);
                if (!(go.transform.parent is null)) go.transform.parent.children.Remove(go.transform);
                roots.Remove(go);
            }
            else if (theObject is Component c)
            {
                if (c is MonoBehaviour mb) DestroyBehaviour(mb);
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
        }

        static void DestroyTree(GameObject theGO)
        {
            foreach (Transform child in theGO.transform.children.ToList()) DestroyTree(child.gameObject);
            foreach (Component c in theGO.components.ToList())
            {
                if (c is MonoBehaviour mb) DestroyBehaviour(mb);
                c.destroyed = true;
            }
            theGO.destroyed = true;
        }

        /// <summary>Stops the behaviour's coroutines and sends OnDisable if it was enabled.</summary>
        static void Disable(MonoBehaviour theMB)
        {
            theMB.StopAllCoroutines();
            if (theMB.live)
            {
                theMB.live = false;
                Call(theMB, "OnDisable", null);
            }
        }

        static void DestroyBehaviour(MonoBehaviour theMB)
        {
            Disable(theMB);
            if (theMB.awoken) Call(theMB, "OnDestroy", null);
            behaviours.Remove(theMB);
        }

        internal static T FindObjectOfType<T>() where T : Object
        {
            foreach (GameObject root in roots.ToList())
            {
                T found = root.GetComponentInChildren<T>();
                if (!(found is null)) return found;
            }
            return null;
        }

        // ============== messages ============== //

        static void CallAll(string theMethod)
        {
            foreach (MonoBehaviour mb in behaviours.ToList())
            {
                if (mb.started && mb.live && !mb.destroyed) Call(mb, theMethod, null);
            }
        }

        /// <summary>Finds a message method by name, private ones included, on the most derived class first.</summary>
        internal static MethodInfo FindMethod(Type theType, string theName, int theArgCount)
        {
            var key = (theType, theName, theArgCount == 1);
            if (methodCache.TryGetValue(key, out MethodInfo cached)) return cached;
            MethodInfo found = null;
            for (Type t = theType; null != t && typeof(MonoBehaviour) != t; t = t.BaseType)
            {
                MethodInfo[] named = t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .Where(m => m.Name == theName && m.GetParameters().Length <= 1).ToArray();
                if (0 == named.Length) continue;
                found = named.FirstOrDefault(m => m.GetParameters().Length == theArgCount) ?? named[0];
                break;
            }
            methodCache[key] = found;
            return found;
        }

        /// <summary>Calls a message method if the behaviour has one; what it throws is logged, as Unity does.</summary>
        internal static bool Call(MonoBehaviour theMB, string theName, object theArg)
        {
            MethodInfo m = FindMethod(theMB.GetType(), theName, null == theArg ? 0 : 1);
            if (null == m) return false;
            try
            {
                m.Invoke(theMB, m.GetParameters().Length == 1 ? new[] { theArg } : null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
            return true;
        }

        // ============== coroutines ============== //

        internal static Coroutine StartCoroutine(MonoBehaviour theMB, IEnumerator theRoutine)
        {
            if (!theMB.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because " + theMB.name + " is inactive");
                return null;
            }
            Coroutine co = new Coroutine(theMB, theRoutine);
            theMB.coroutines.Add(co);
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void Stopped(Coroutine theCo) { coroutines.Remove(theCo); }

        static void Advance(Coroutine theCo)
        {
            while (!theCo.done)
            {
                IEnumerator top = theCo.stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    theCo.Stop();
                    return;
                }
                if (theCo.done) return;
                if (!more)
                {
                    theCo.stack.Pop();
                    if (0 == theCo.stack.Count) theCo.Stop();
                    continue;
                }
                if (top.Current is IEnumerator nested)
                {
                    theCo.stack.Push(nested);
                    continue;
                }
                theCo.wait = top.Current;
                theCo.waitLeft = top.Current is WaitForSeconds ws ? ws.seconds : 0f;
                return;
            }
        }

        static void Resume(bool theFixed)
        {
            foreach (Coroutine co in coroutines.ToList())
            {
                if (co.done) continue;
                object wait = co.wait;
                bool ready;
                if (wait is WaitForFixedUpdate) ready = theFixed;
                else if (theFixed) ready = false;
                else if (wait is WaitForSeconds)
                {
                    co.waitLeft -= Time.deltaTime;
                    ready = co.waitLeft <= 0.0001f;
                }
                else if (wait is AsyncOperation op) ready = op.isDone;
                else if (wait is Coroutine other) ready = other.done;
                else ready = true;
                if (ready) Advance(co);
            }
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator root;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal float waitLeft;
        internal bool done;

        internal Coroutine(MonoBehaviour theOwner, IEnumerator theRoot)
        {
            owner = theOwner;
            root = theRoot;
            stack.Push(theRoot);
        }

        internal void Stop()
        {
            done = true;
            owner.coroutines.Remove(this);
            Engine.Stopped(this);
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float theSeconds) { seconds = theSeconds; }
    }

    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>As in Unity, the load happens at the end of the current frame.</summary>
        public static void LoadScene(string sceneName) { Engine.RequestLoad(sceneName); }
        public static AsyncOperation LoadSceneAsync(string sceneName) { return Engine.RequestLoadAsync(sceneName); }
    }
}

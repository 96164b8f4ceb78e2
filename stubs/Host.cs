// Stand-in for the Unity engine: the host that runs frames, as the editor or a player would.
// Not part of Unity's API: the start and the tests drive the game through it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Advertisements;

namespace UnityEngine
{
    public static class Host
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<(Object target, float due)> destroys = new List<(Object, float)>();
        internal static readonly List<(MonoBehaviour target, string method, float due)> invokes = new List<(MonoBehaviour, string, float)>();
        internal static HashSet<(Collider, Collider)> triggerPairs = new HashSet<(Collider, Collider)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static Action<int> levelBuilder;
        static float fixedLag;

        public static readonly float frameLength = 1 / 60f;

        // What the device and the ad network answer; a test may set them.
        public static bool mobilePlatform;
        public static bool adReady = true;
        public static ShowResult adResult = ShowResult.Finished;

        internal static IEnumerable<GameObject> Live() => objects.Where(g => g.InScene && g.activeInHierarchy).ToList();

        // The live components of a kind on the active objects of the scene.
        internal static List<T> Live<T>() => Live().SelectMany(g => g.components).OfType<T>().ToList();

        // Builds level i whenever Application.LoadLevel(i) runs.
        public static void RegisterLevels(Action<int> builder) => levelBuilder = builder;

        // Takes a built object out of the scene: it is never updated nor found, only copied.
        public static GameObject Prefab(GameObject root)
        {
            root.prefab = true;
            return root;
        }

        // Empties the scene, preferences, keys, time and answers, as a new run of the game.
        public static void Reset()
        {
            ClearScene();
            PlayerPrefs.values.Clear();
            Input.held.Clear();
            Input.down.Clear();
            Input.up.Clear();
            Application.levelToLoad = null;
            Application.loadedLevel = 0;
            Time.frameTime = Time.fixedTime = fixedLag = 0;
            Time.timeScale = 1;
            Random.random = new System.Random(0);
            mobilePlatform = false;
            adReady = true;
            adResult = ShowResult.Finished;
        }

        public static void Press(string key)
        {
            Input.held.Add(key);
            Input.down.Add(key);
        }

        public static void Release(string key)
        {
            Input.held.Remove(key);
            Input.up.Add(key);
        }

        public static void Frames(int count)
        {
            for (int i = 0; i < count; i++)
                Frame();
        }

        public static void Seconds(float seconds) => Frames((int)Math.Round(seconds / frameLength));

        public static void Frame()
        {
            Time.frameTime += Time.deltaTime;
            fixedLag += Time.deltaTime;
            while (fixedLag >= Time.fixedDeltaTime - 1e-5f)
            {
                fixedLag -= Time.fixedDeltaTime;
                Time.fixedTime += Time.fixedDeltaTime;
                Time.inFixedStep = true;
                Run("FixedUpdate");
                Physics.Step();
                Time.inFixedStep = false;
            }
            Run("Update");
            foreach (var call in invokes.Where(c => c.due <= Time.time).ToList())
            {
                invokes.Remove(call);
                if (call.target)
                    Call(call.target, call.method, null);
            }
            foreach (var item in destroys.Where(d => d.due <= Time.time).ToList())
            {
                destroys.Remove(item);
                Remove(item.target);
            }
            Input.down.Clear();
            Input.up.Clear();
            if (Application.levelToLoad.HasValue)
                Load(Application.levelToLoad.Value);
        }

        static void Load(int level)
        {
            Application.levelToLoad = null;
            ClearScene();
            Application.loadedLevel = level;
            levelBuilder?.Invoke(level);
        }

        static void ClearScene()
        {
            foreach (GameObject g in objects)
                g.destroyed = true;
            objects.Clear();
            destroys.Clear();
            invokes.Clear();
            triggerPairs.Clear();
        }

        static void Remove(Object target)
        {
            if (target is GameObject g)
            {
                foreach (Transform child in g.transform.children.ToList())
                    Remove(child.gameObject);
                g.transform.SetParent(null, false);
                g.destroyed = true;
                objects.Remove(g);
            }
            else if (target is Transform t)
                Remove(t.gameObject);
            else if (target is Component c)
            {
                c.destroyed = true;
                c.gameObject?.components.Remove(c);
            }
            else if (target != null)
                target.destroyed = true;
        }

        // Start once, then the named call, on every enabled script of an active object.
        static void Run(string method)
        {
            foreach (Behaviour b in Live<Behaviour>())
            {
                if (!b.enabled || !b || !b.gameObject.activeInHierarchy)
                    continue;
                if (!b.started)
                {
                    b.started = true;
                    Call(b, "Start", null);
                }
                if (b.enabled && b)
                    Call(b, method, null);
            }
        }

        // Sends a physics message to every script of the object.
        internal static void Send(GameObject target, string method, object argument)
        {
            foreach (Component c in target.components.ToList())
                if (c is MonoBehaviour && c)
                    Call(c, method, argument);
        }

        static void Call(Component target, string name, object argument)
        {
            Type type = target.GetType();
            if (!methods.TryGetValue((type, name), out MethodInfo method))
            {
                for (Type t = type; t != null && method == null; t = t.BaseType)
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == (argument == null ? 0 : 1));
                methods[(type, name)] = method;
            }
            try
            {
                method?.Invoke(target, argument == null ? null : new[] { argument });
            }
            catch (TargetInvocationException e)
            {
                // As in the engine, an exception in one script is logged and the frame goes on.
                Debug.LogError(e.InnerException);
            }
        }
    }
}

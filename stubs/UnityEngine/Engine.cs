// Stand-in for the Unity engine's player loop, with the host's handle on it. No engine runs here:
// the host registers prefabs, resource paths and scene builders (the work of the engine's editor),
// loads a scene, and steps frames. Each frame: physics, Start, Update, Invoke, coroutines,
// LateUpdate, then destroys and scene loads at its end.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal sealed class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public string method;
            public int readyFrame;
            public float readyTime;
            public AsyncOperation operation;
            public bool done;
        }

        sealed class Invocation
        {
            public MonoBehaviour target;
            public string method;
            public float time;
            public float repeatRate;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly List<Invocation> invocations = new List<Invocation>();
        static readonly List<Object> toDestroy = new List<Object>();
        static readonly Dictionary<(Type, string), MethodInfo[]> methodCache = new Dictionary<(Type, string), MethodInfo[]>();
        static string pendingScene;
        static AsyncOperation pendingLoad;
        static int deferDepth;
        static bool buildingAsset;

        /// <summary>Exceptions thrown by scripts during a frame; logged and the frame goes on, as in the engine.</summary>
        public static readonly List<Exception> exceptions = new List<Exception>();

        /// <summary>The folder behind Application.persistentDataPath (PlayerPrefs live there).</summary>
        public static string persistentDataPath = Environment.GetEnvironmentVariable("CARDERBY_DATA_PATH")
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "CarDerby");

        public static string loadedScene { get; private set; }

        /// <summary>Builds a prefab: an asset the loop never runs until it is instantiated.</summary>
        public static GameObject Prefab(string name, Action<GameObject> build)
        {
            buildingAsset = true;
            try
            {
                GameObject root = new GameObject(name);
                build(root);
                return root;
            }
            finally { buildingAsset = false; }
        }

        public static void RegisterResource(string path, Object asset) { resources[path] = asset; }

        public static void RegisterScene(string name, Action build) { scenes[name] = build; }

        internal static Object Load(string path) { Object found; return resources.TryGetValue(path, out found) ? found : null; }

        /// <summary>Loads a scene now: every object not kept is destroyed and the scene's builder runs.</summary>
        public static void LoadScene(string name)
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (go.transform.parent == null && !go.kept) DestroyNow(go);
            }
            loadedScene = name;
            Action build;
            if (!scenes.TryGetValue(name, out build)) throw new ArgumentException("No scene registered as " + name);
            Build(build);
        }

        /// <summary>Runs a builder with Awake held back, then wakes what it made, as a scene load does.</summary>
        public static void Build(Action build)
        {
            deferDepth++;
            try { build(); }
            finally { deferDepth--; }
            if (deferDepth == 0) AwakePending();
        }

        public static void Run(float seconds, float frameTime = 0.02f)
        {
            int frames = (int)Math.Round(seconds / frameTime);
            for (int i = 0; i < frames; i++) Step(frameTime);
        }

        public static void Step(float frameTime = 0.02f)
        {
            Time.deltaTime = frameTime * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.frameCount++;

            // Physics runs once a frame with the frame's scaled delta, and FixedUpdate is never
            // called. Unity steps physics at the fixed timestep, zero or more times a frame,
            // calling FixedUpdate before each step.
            PhysicsWorld.Simulate(Time.deltaTime);
            foreach (MonoBehaviour mb in Behaviours())
            {
                if (mb.awoken && mb.enabledFlag && !mb.started)
                {
                    mb.started = true;
                    IEnumerator routine = Call(mb, "Start", null) as IEnumerator;
                    if (routine != null) StartRoutine(mb, routine, "Start");
                }
            }
            foreach (MonoBehaviour mb in Behaviours()) if (mb.started && mb.enabledFlag) Call(mb, "Update", null);
            RunInvokes();
            RunRoutines();
            foreach (MonoBehaviour mb in Behaviours()) if (mb.started && mb.enabledFlag) Call(mb, "LateUpdate", null);
            EndOfFrame();
        }

        /// <summary>Forgets every object, routine, registration and clock: a fresh engine.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects) { go.destroyed = true; foreach (Component c in go.components) c.destroyed = true; }
            objects.Clear(); resources.Clear(); scenes.Clear(); routines.Clear(); invocations.Clear();
            toDestroy.Clear(); exceptions.Clear();
            pendingScene = null; pendingLoad = null; loadedScene = null;
            Time.time = 0f; Time.timeScale = 1f; Time.frameCount = 0;
            PhysicsWorld.Clear();
        }

        internal static void Register(GameObject go)
        {
            if (buildingAsset) go.isAsset = true;
            else objects.Add(go);
        }

        static IEnumerable<MonoBehaviour> Behaviours()
        {
            foreach (GameObject go in objects.ToArray())
            {
                foreach (Component c in go.components.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb != null && !mb.destroyed && !go.destroyed && go.activeInHierarchy) yield return mb;
                }
            }
        }

        // Lifecycle ----------------------------------------------------------------------------

        static bool Live(GameObject go) { return !go.isAsset && deferDepth == 0; }

        internal static void AwakePending()
        {
            foreach (MonoBehaviour mb in Behaviours()) if (!mb.awoken) Wake(mb);
        }

        static void Wake(MonoBehaviour mb)
        {
            mb.awoken = true;
            Call(mb, "Awake", null);
            if (mb.enabledFlag && mb.gameObject.activeInHierarchy) Call(mb, "OnEnable", null);
        }

        internal static void Added(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null && Live(c.gameObject) && c.gameObject.activeInHierarchy) Wake(mb);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            MonoBehaviour mb = b as MonoBehaviour;
            if (mb == null || !mb.awoken || !Live(b.gameObject) || !b.gameObject.activeInHierarchy) return;
            Call(mb, mb.enabledFlag ? "OnEnable" : "OnDisable", null);
        }

        internal static void ActivationChanged(GameObject go)
        {
            if (!Live(go)) return;
            bool active = go.activeInHierarchy;
            foreach (Component c in go.components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null || mb.destroyed) continue;
                if (active)
                {
                    if (!mb.awoken) Wake(mb);
                    else if (mb.enabledFlag) Call(mb, "OnEnable", null);
                }
                else if (mb.awoken)
                {
                    if (mb.enabledFlag) Call(mb, "OnDisable", null);
                    StopRoutines(mb, r => true);
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                if (child.gameObject.activeSelf) ActivationChanged(child.gameObject);
            }
        }

        internal static void Keep(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            // Marks the whole root as kept even when called on a child, while Unity keeps only
            // root objects and ignores a child with a warning.
            if (go != null) go.transform.root.gameObject.kept = true;
        }

        internal static void Destroy(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.destroyed || toDestroy.Contains(obj)) return;
            toDestroy.Add(obj);
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            GameObject go = obj as GameObject;
            Component component = obj as Component;
            if (go != null)
            {
                foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
                foreach (Component c in go.components.ToArray()) DestroyNow(c);
                go.transform.SetParent(null, false);
                go.destroyed = true;
                objects.Remove(go);
            }
            else if (component != null)
            {
                MonoBehaviour mb = component as MonoBehaviour;
                if (mb != null && mb.awoken)
                {
                    if (mb.enabledFlag && mb.gameObject.activeInHierarchy) Call(mb, "OnDisable", null);
                    Call(mb, "OnDestroy", null);
                }
                component.destroyed = true;
                if (!(component is Transform)) component.gameObject.components.Remove(component);
            }
            else obj.destroyed = true;
        }

        static void EndOfFrame()
        {
            while (toDestroy.Count > 0)
            {
                Object[] batch = toDestroy.ToArray();
                toDestroy.Clear();
                foreach (Object obj in batch) DestroyNow(obj);
            }
            if (pendingScene != null)
            {
                string scene = pendingScene;
                AsyncOperation operation = pendingLoad;
                pendingScene = null;
                pendingLoad = null;
                LoadScene(scene);
                operation.isDone = true;
            }
        }

        internal static AsyncOperation RequestScene(string name)
        {
            pendingScene = name;
            pendingLoad = new AsyncOperation();
            return pendingLoad;
        }

        // Instantiate -------------------------------------------------------------------------

        internal static Object Clone(Object original)
        {
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null) throw new ArgumentException("The Object you want to instantiate is null.");
            Dictionary<object, object> map = new Dictionary<object, object>();
            deferDepth++;
            GameObject copy;
            try
            {
                copy = CopyHierarchy(source, null, map);
                copy.name = source.name + "(Clone)";
                foreach (KeyValuePair<object, object> pair in map.ToArray())
                {
                    Component from = pair.Key as Component;
                    if (from != null && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
                }
            }
            finally { deferDepth--; }
            if (deferDepth == 0) AwakePending();
            return original is Component ? (Object)map[original] : copy;
        }

        static GameObject CopyHierarchy(GameObject source, Transform parent, Dictionary<object, object> map)
        {
            GameObject go = new GameObject(source.name);
            go.tag = source.tag;
            go.activeSelfFlag = source.activeSelfFlag;
            map[source] = go;
            map[source.transform] = go.transform;
            go.transform.SetParent(parent, false);
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localRotation = source.transform.localRotation;
            foreach (Component c in source.components)
            {
                if (c is Transform) continue;
                Component nc = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(nc);
                map[c] = nc;
            }
            foreach (Transform child in source.transform.children.ToArray()) CopyHierarchy(child.gameObject, go.transform, map);
            return go;
        }

        // Fields of the copy that point inside the original point at the copy's own objects.
        static void CopyFields(Component from, Component to, Dictionary<object, object> map)
        {
            Behaviour behaviour = from as Behaviour;
            if (behaviour != null) ((Behaviour)to).enabledFlag = behaviour.enabledFlag;
            for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                // Every instance field is copied, private and NonSerialized ones too. Unity's
                // Instantiate copies only serialized fields and leaves the rest at their defaults.
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    f.SetValue(to, CopyValue(f.GetValue(from), map));
                }
            }
        }

        static object CopyValue(object value, Dictionary<object, object> map)
        {
            if (value == null) return null;
            object mapped;
            if (value is Object) return map.TryGetValue(value, out mapped) ? mapped : value;
            Array array = value as Array;
            if (array != null)
            {
                Array copy = (Array)array.Clone();
                if (!array.GetType().GetElementType().IsValueType)
                {
                    for (int i = 0; i < copy.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map), i);
                }
                return copy;
            }
            Type type = value.GetType();
            // Core-library types, List<T> among them, are returned as the same reference, so the
            // clone shares the original's list. Unity gives the clone its own copy of a serialized
            // list.
            if (!type.IsClass || !type.IsSerializable || type.Assembly == typeof(object).Assembly) return value;
            object clone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(value, null);
            foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                f.SetValue(clone, CopyValue(f.GetValue(value), map));
            }
            return clone;
        }

        // Messages, coroutines and Invoke ------------------------------------------------------

        static MethodInfo[] Methods(Type type, string name)
        {
            MethodInfo[] found;
            if (methodCache.TryGetValue((type, name), out found)) return found;
            List<MethodInfo> list = new List<MethodInfo>();
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                list.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name && m.GetParameters().Length <= 1));
            }
            found = list.ToArray();
            methodCache[(type, name)] = found;
            return found;
        }

        /// <summary>Calls a script's method by name, with or without its one argument; exceptions are logged.</summary>
        internal static object Call(MonoBehaviour target, string name, object argument)
        {
            foreach (MethodInfo m in Methods(target.GetType(), name))
            {
                ParameterInfo[] parameters = m.GetParameters();
                if (parameters.Length == 1 && (argument == null || !parameters[0].ParameterType.IsInstanceOfType(argument))) continue;
                try { return m.Invoke(target, parameters.Length == 0 ? null : new[] { argument }); }
                catch (TargetInvocationException e) { Report(e.InnerException); return null; }
            }
            return null;
        }

        static void Report(Exception e)
        {
            exceptions.Add(e);
            Debug.LogError(e);
        }

        internal static void Send(GameObject go, string name, object argument)
        {
            foreach (Component c in go.components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && !mb.destroyed) Call(mb, name, argument);
            }
        }

        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator body, string method)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            if (body == null) return null;
            Routine routine = new Routine { owner = owner, body = body, method = method };
            routines.Add(routine);
            Advance(routine);
            return new Coroutine();
        }

        static void Advance(Routine routine)
        {
            bool more;
            try { more = routine.body.MoveNext(); }
            catch (Exception e) { Report(e); more = false; }
            if (!more) { routine.done = true; return; }
            routine.readyFrame = Time.frameCount + 1;
            routine.readyTime = 0f;
            // Only WaitForSeconds and AsyncOperation are waited on. Anything else yielded,
            // including a Coroutine from StartCoroutine or a WaitForEndOfFrame, resumes on the
            // next frame, where Unity would wait for the nested coroutine to finish.
            WaitForSeconds wait = routine.body.Current as WaitForSeconds;
            routine.operation = routine.body.Current as AsyncOperation;
            if (wait != null) routine.readyTime = Time.time + wait.seconds;
        }

        internal static void StopRoutines(MonoBehaviour owner, Func<Routine, bool> which)
        {
            foreach (Routine r in routines) if (r.owner == (object)owner && which(r)) r.done = true;
        }

        static void RunRoutines()
        {
            foreach (Routine r in routines.ToArray())
            {
                if (r.done || r.owner.destroyed || !r.owner.gameObject.activeInHierarchy) { r.done = true; continue; }
                if (r.readyFrame > Time.frameCount || Time.time + 1e-4f < r.readyTime) continue;
                if (r.operation != null && !r.operation.isDone) continue;
                Advance(r);
            }
            routines.RemoveAll(r => r.done);
        }

        internal static void AddInvoke(MonoBehaviour target, string method, float time, float repeatRate)
        {
            invocations.Add(new Invocation { target = target, method = method, time = Time.time + time, repeatRate = repeatRate });
        }

        static void RunInvokes()
        {
            foreach (Invocation invocation in invocations.ToArray())
            {
                if (invocation.target.destroyed) { invocations.Remove(invocation); continue; }
                if (Time.time + 1e-4f < invocation.time) continue;
                if (invocation.repeatRate > 0f) invocation.time += invocation.repeatRate;
                else invocations.Remove(invocation);
                Call(invocation.target, invocation.method, null);
            }
        }

        internal static Camera MainCamera()
        {
            foreach (GameObject go in objects)
            {
                if (go.destroyed || !go.activeInHierarchy || go.tag != "MainCamera") continue;
                Camera camera = go.GetComponent<Camera>();
                if (camera != null && camera.enabled) return camera;
            }
            return null;
        }
    }
}

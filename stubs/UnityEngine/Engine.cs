// Stand-in for the Unity engine's player loop: messages by name, coroutines, Invoke, end-of-frame destroys and scene loads.
// Engine is the one host-facing entry: the host and the tests step frames with it; the rest is Unity's own API.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal class Pending { public MonoBehaviour owner; public string method; public float at; }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly HashSet<GameObject> kept = new HashSet<GameObject>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly List<Coroutine> routines = new List<Coroutine>();
        internal static readonly List<Pending> invokes = new List<Pending>();
        internal static readonly List<AsyncOperation> loads = new List<AsyncOperation>();
        internal static int pendingScene = -1, activeScene = -1;
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>Scene builders by build index; SceneManager.LoadScene runs one at the end of the frame.</summary>
        public static readonly Dictionary<int, Action> Scenes = new Dictionary<int, Action>();

        /// <summary>Raised after a scene's builder has run, with its build index.</summary>
        public static event Action<int> SceneLoaded;

        /// <summary>Exceptions thrown by the scripts' messages, coroutines and invokes, which Unity logs and goes on.</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();

        /// <summary>Runs one frame: Start, Update, Invoke, coroutines, LateUpdate, then destroys and scene loads.</summary>
        public static void Step(float deltaTime = 0.02f)
        {
            // Time advances only by the given step: realtimeSinceStartup grows by the unscaled
            // deltaTime instead of wall-clock time, and fixedTime just equals time, unlike Unity,
            // where both follow their own clocks.
            Time.frameCount++;
            Time.deltaTime = deltaTime * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.fixedTime = Time.time;
            Time.realtimeSinceStartup += deltaTime;
            Input.NextFrame();
            foreach (var b in behaviours.ToArray())
                if (b.awoken && !b.started && Live(b))
                {
                    b.started = true;
                    Send(b, "Start");
                }
            // No FixedUpdate is ever sent in this stub, unlike Unity, which calls it on a fixed
            // timestep.
            foreach (var b in behaviours.ToArray())
                if (b.started && Live(b)) Send(b, "Update");
            foreach (var p in invokes.ToArray())
                if (p.at <= Time.time + 1e-4f && invokes.Remove(p) && !p.owner.destroyed) Send(p.owner, p.method);
            foreach (var c in routines.ToArray()) Resume(c);
            routines.RemoveAll(c => c.done);
            foreach (var b in behaviours.ToArray())
                if (b.started && Live(b)) Send(b, "LateUpdate");
            EndOfFrame();
        }

        /// <summary>Steps frames until the given game time has passed.</summary>
        public static void Run(float seconds, float deltaTime = 0.02f)
        {
            for (float t = 0; t < seconds - 1e-4f; t += deltaTime) Step(deltaTime);
        }

        /// <summary>Sends a message such as OnApplicationPause to every active script.</summary>
        public static void Broadcast(string message, object arg)
        {
            foreach (var b in behaviours.ToArray())
                if (b.awoken && Live(b)) Send(b, message, arg);
        }

        /// <summary>Destroys every object, kept ones too, and puts time, input and log back to their start.</summary>
        public static void Reset()
        {
            // A script's OnDisable may create an object during the teardown: that one goes too.
            for (int pass = 0; pass < 5 && objects.Count > 0; pass++)
                foreach (var go in objects.ToArray()) if (go.transform.parent is null) DestroyNow(go);
            objects.Clear(); behaviours.Clear(); kept.Clear(); destroyQueue.Clear();
            routines.Clear(); invokes.Clear(); loads.Clear(); Exceptions.Clear();
            pendingScene = activeScene = -1;
            Time.time = Time.deltaTime = Time.fixedTime = 0; Time.timeScale = 1; Time.frameCount = 0;
            Input.Clear();
            Debug.unityLogger.logEnabled = true;
            AudioListener.volume = 1;
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        }

        static bool Live(Behaviour b) => !b.destroyed && b.enabledField && b.owner.activeInHierarchy;

        static MethodInfo Find(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var m)) return m;
            for (var t = type; t != null && m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (var candidate in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (candidate.Name == name && candidate.GetParameters().Length <= 1) { m = candidate; break; }
            return methods[(type, name)] = m;
        }

        internal static void Send(MonoBehaviour b, string message, object arg = null)
        {
            var m = Find(b.GetType(), message);
            if (m == null) return;
            try
            {
                var result = m.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { arg });
                if (result is IEnumerator e && b.owner.activeInHierarchy) StartRoutine(b, e);
            }
            catch (TargetInvocationException ex) { Report(ex.InnerException); }
        }

        internal static void Report(Exception ex)
        {
            Exceptions.Add(ex);
            Console.Error.WriteLine(ex);
        }

        internal static void Wake(MonoBehaviour b)
        {
            if (!b.awoken)
            {
                b.awoken = true;
                Send(b, "Awake");
            }
            if (b.enabledField && !b.destroyed && b.owner.activeInHierarchy) Send(b, "OnEnable");
        }

        internal static void Activate(GameObject go, bool active)
        {
            foreach (var c in go.components.ToArray())
                if (c is MonoBehaviour b && !b.destroyed)
                {
                    if (active) Wake(b);
                    else
                    {
                        if (b.enabledField && b.awoken) Send(b, "OnDisable");
                        routines.ForEach(r => { if (r.owner == b) r.done = true; });
                    }
                }
            foreach (var child in go.transform.children.ToArray())
                if (child.gameObject.activeSelf) Activate(child.gameObject, active);
        }

        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { owner = owner, routine = routine, lastFrame = Time.frameCount };
            routines.Add(c);
            Advance(c);
            return c;
        }

        static void Advance(Coroutine c)
        {
            try
            {
                if (!c.routine.MoveNext()) { c.done = true; return; }
            }
            catch (Exception ex) { c.done = true; Report(ex); return; }
            c.wait = c.routine.Current;
            if (c.wait is WaitForSeconds w) c.resumeAt = Time.time + w.seconds;
            else if (c.wait is IEnumerator nested) c.wait = StartRoutine(c.owner, nested);
        }

        static void Resume(Coroutine c)
        {
            if (c.done) return;
            if (c.owner.destroyed || !c.owner.owner.activeInHierarchy) { c.done = true; return; }
            if (c.lastFrame == Time.frameCount) return;
            bool ready = c.wait switch
            {
                WaitForSeconds _ => Time.time >= c.resumeAt - 1e-4f,
                Coroutine child => child.done,
                AsyncOperation op => op.isDone,
                WWW www => www.isDone,
                _ => true
            };
            if (!ready) return;
            c.lastFrame = Time.frameCount;
            Advance(c);
        }

        static void EndOfFrame()
        {
            while (destroyQueue.Count > 0)
            {
                var batch = destroyQueue.ToArray();
                destroyQueue.Clear();
                foreach (var o in batch)
                    if (o is GameObject go) DestroyNow(go);
                    else if (o is Component c && !c.destroyed) DestroyComponent(c);
            }
            foreach (var op in loads.ToArray())
            {
                // A load finishes after a set count of frames: progress rises by 0.1 at each end
                // of frame up to 0.9, and the scene swaps in on the next one, unlike Unity, where
                // the pace follows the real loading work.
                if (op.progress < 0.9f - 1e-4f) op.progress = Math.Min(0.9f, op.progress + 0.1f);
                else { loads.Remove(op); pendingScene = op.sceneIndex; op.progress = 1; op.isDone = true; }
            }
            if (pendingScene >= 0)
            {
                int index = pendingScene;
                pendingScene = -1;
                foreach (var go in objects.ToArray())
                    if (go.transform.parent is null && !kept.Contains(go)) DestroyNow(go);
                activeScene = index;
                if (Scenes.TryGetValue(index, out var build)) build();
                SceneLoaded?.Invoke(index);
            }
        }

        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour b)
            {
                if (b.awoken && b.enabledField && b.owner.activeInHierarchy) Send(b, "OnDisable");
                if (b.awoken) Send(b, "OnDestroy");
                behaviours.Remove(b);
                routines.ForEach(r => { if (r.owner == b) r.done = true; });
                invokes.RemoveAll(p => p.owner == b);
            }
            c.destroyed = true;
            c.owner.components.Remove(c);
        }

        static void DestroyNow(GameObject go)
        {
            if (go.destroyed) return;
            foreach (var child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
            foreach (var c in go.components.ToArray()) if (c is MonoBehaviour) DestroyComponent(c);
            go.destroyed = true;
            go.transform.destroyed = true;
            go.transform.parentField?.children.Remove(go.transform);
            objects.Remove(go);
            kept.Remove(go);
        }

        // Instantiate: copies the object, its children and its components' fields; references inside the copied
        // hierarchy point at the copies.
        internal static T Clone<T>(T original) where T : Object
        {
            var source = original as GameObject ?? (original as Component)?.gameObject;
            var map = new Dictionary<Object, Object>();
            var copy = CopyTree(source, null, map);
            foreach (var pair in map)
                if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
            copy.name = source.name + "(Clone)";
            if (source.activeSelf) { copy.activeField = false; copy.SetActive(true); }
            return (T)map[original];
        }

        static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name) { activeField = parent != null && source.activeSelf };
            map[source] = copy;
            map[source.transform] = copy.transform;
            var from = source.transform;
            var to = (RectTransform)copy.transform;
            to.localPosition = from.localPosition; to.localScale = from.localScale; to.localRotation = from.localRotation;
            to.sizeDelta = ((RectTransform)from).sizeDelta;
            if (parent != null) { to.parentField = parent; parent.children.Add(to); }
            foreach (var c in source.components)
                if (!(c is Transform))
                {
                    var cc = (Component)Activator.CreateInstance(c.GetType(), true);
                    cc.owner = copy;
                    copy.components.Add(cc);
                    if (cc is MonoBehaviour b) behaviours.Add(b);
                    map[c] = cc;
                }
            foreach (var child in from.children) CopyTree(child.gameObject, to, map);
            return copy;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (var t = from.GetType(); t != typeof(Component) && t != null; t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.DeclaringType == typeof(Behaviour) && f.Name != nameof(Behaviour.enabledField)) continue;
                    f.SetValue(to, Remap(f.GetValue(from), map));
                }
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o) return map.TryGetValue(o, out var m) ? m : o;
            // Only List<T> values get a new list; arrays and other reference-typed values stay
            // shared with the original, unlike Unity, where the copy gets its own serialized
            // arrays.
            if (value is IList list && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (var item in list) copy.Add(Remap(item, map));
                return copy;
            }
            return value;
        }

        internal static void LoadScene(int index) => pendingScene = index;
    }
}

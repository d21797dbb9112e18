// Stand-in for the Unity player loop: the scene's objects, the frame (Awake/OnEnable/Start/FixedUpdate/Update/LateUpdate),
// messages by reflection, coroutines, Invoke, deferred Destroy, Instantiate and scene loading through registered builders.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal interface IEngineTick
    {
        void EngineTick();
    }

    internal interface IYieldReady
    {
        bool Ready { get; }
    }

    public static class Engine
    {
        internal class Invocation
        {
            public string method;
            public float due;
            public float rate;
        }

        internal static List<GameObject> sceneObjects = new List<GameObject>();
        internal static HashSet<MonoBehaviour> invokers = new HashSet<MonoBehaviour>();
        internal static bool buildingAsset;
        static List<Coroutine> routines = new List<Coroutine>();
        static List<KeyValuePair<Object, float>> doomed = new List<KeyValuePair<Object, float>>();
        static Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
        static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        static string pendingLevel;
        static int suspended;
        static float fixedTime;

        public static string currentScene { get; private set; }
        public static bool quitRequested { get; set; }

        public static void RegisterScene(string name, Action build) { sceneBuilders[name] = build; }

        public static IEnumerable<GameObject> Objects { get { return sceneObjects.Where(g => !g.destroyed).ToList(); } }

        internal static IEnumerable<T> All<T>() where T : Component
        {
            return sceneObjects.ToList().SelectMany(g => g.components.OfType<T>()).Where(c => !c.destroyed);
        }

        internal static void Register(GameObject go)
        {
            if (!go.isAsset) sceneObjects.Add(go);
        }

        internal static Type FindType(string name)
        {
            return typeof(Engine).Assembly.GetTypes().FirstOrDefault(t => t.Name == name && typeof(Component).IsAssignableFrom(t));
        }

        /// <summary>Builds objects without waking them; Awake/OnEnable run for all of them at the end, as a loaded scene's do.</summary>
        public static void Build(Action build)
        {
            var before = new HashSet<GameObject>(sceneObjects);
            suspended++;
            try { build(); }
            finally { suspended--; }
            if (suspended > 0) return;
            foreach (GameObject g in sceneObjects.ToList())
                if (!before.Contains(g) && g.transform.parent == null) Refresh(g);
        }

        public static void LoadFirstScene(string name)
        {
            pendingLevel = name;
            LoadPending();
        }

        internal static void RequestLoad(string name) { pendingLevel = name; }

        static void LoadPending()
        {
            string name = pendingLevel;
            pendingLevel = null;
            Action build;
            if (!sceneBuilders.TryGetValue(name, out build))
            {
                Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            foreach (GameObject g in sceneObjects.ToList())
                if (!g.destroyed && g.transform.parent == null && !g.keepOnLoad) DestroyNow(g);
            currentScene = name;
            Time.timeSinceLevelLoad = 0f;
            Build(build);
            foreach (GameObject g in sceneObjects.ToList())
                if (g.transform.parent == null && g.activeInHierarchy) g.BroadcastMessage("OnLevelWasLoaded", 0, SendMessageOptions.DontRequireReceiver);
        }

        // ----- activation -----

        internal static void ComponentAdded(Component c)
        {
            if (c.gameObject.isAsset || suspended > 0) return;
            RefreshComponent(c);
        }

        internal static void Refresh(GameObject go)
        {
            if (go.isAsset || suspended > 0) return;
            foreach (Transform t in go.transform.AllBelow().ToList())
                foreach (Component c in t.gameObject.components.ToList()) RefreshComponent(c);
        }

        internal static void RefreshComponent(Component c)
        {
            Behaviour b = c as Behaviour;
            if (b == null || c.destroyed || c.gameObject.isAsset || suspended > 0) return;
            bool active = c.gameObject.activeInHierarchy;
            if (active && !b.awoken)
            {
                b.awoken = true;
                Call(b, "Awake");
                if (c.destroyed) return;
            }
            bool should = c.gameObject.activeInHierarchy && b.enabled;
            if (should && !b.enableState)
            {
                b.enableState = true;
                Call(b, "OnEnable");
            }
            else if (!should && b.enableState)
            {
                b.enableState = false;
                Call(b, "OnDisable");
            }
            if (!c.gameObject.activeInHierarchy && b is MonoBehaviour mb) mb.StopAllCoroutines();
        }

        // ----- messages -----

        static MethodInfo Find(Type type, string name)
        {
            string key = type.FullName + ":" + name;
            MethodInfo m;
            if (methods.TryGetValue(key, out m)) return m;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(x => x.Name == name && x.GetParameters().Length <= 1 && !x.IsGenericMethodDefinition)
                    .OrderBy(x => x.GetParameters().Length).FirstOrDefault();
                if (m != null) break;
            }
            methods[key] = m;
            return m;
        }

        internal static bool Has(Component c, string name) { return Find(c.GetType(), name) != null; }

        internal static object Call(Component target, string name, object arg = null)
        {
            MethodInfo m = Find(target.GetType(), name);
            if (m == null) return null;
            return Invoke(target, m, arg);
        }

        static object Invoke(Component target, MethodInfo m, object arg)
        {
            ParameterInfo[] ps = m.GetParameters();
            object[] args = null;
            if (ps.Length == 1)
            {
                Type pt = ps[0].ParameterType;
                if (arg == null && pt.IsValueType) arg = Activator.CreateInstance(pt);
                else if (arg != null && !pt.IsInstanceOfType(arg) && arg is IConvertible && typeof(IConvertible).IsAssignableFrom(pt)) arg = Convert.ChangeType(arg, pt);
                args = new[] { arg };
            }
            try
            {
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException ex)
            {
                Debug.LogError(ex.InnerException.GetType().Name + ": " + ex.InnerException.Message + "\n" + ex.InnerException.StackTrace);
                return null;
            }
        }

        internal static bool Send(GameObject go, string name, object arg)
        {
            if (go.destroyed || !go.activeInHierarchy) return false;
            bool any = false;
            foreach (Component c in go.components.ToList())
            {
                if (!(c is MonoBehaviour mb) || c.destroyed) continue;
                MethodInfo m = Find(c.GetType(), name);
                if (m == null) continue;
                any = true;
                if (Invoke(mb, m, arg) is IEnumerator e) StartRoutine(mb, e, null);
            }
            return any;
        }

        // ----- coroutines -----

        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            Coroutine c = new Coroutine { owner = owner, methodName = name, routine = routine };
            c.stack.Push(routine);
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                c.done = true;
                return c;
            }
            owner.coroutines.Add(c);
            routines.Add(c);
            Advance(c);
            return c;
        }

        static void Advance(Coroutine c)
        {
            c.waiting = null;
            while (!c.done)
            {
                IEnumerator top = c.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception ex)
                {
                    Debug.LogError(ex.GetType().Name + ": " + ex.Message + "\n" + ex.StackTrace);
                    c.done = true;
                    break;
                }
                if (!moved)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0) c.done = true;
                    continue;
                }
                object cur = top.Current;
                if (cur is IEnumerator nested) { c.stack.Push(nested); continue; }
                if (cur is Coroutine other && other.done) continue;
                c.waiting = cur ?? c;
                c.resumeAt = cur is WaitForSeconds w ? Time.time + w.seconds : Time.frameCount + 1;
                return;
            }
            c.owner.coroutines.Remove(c);
        }

        static void ResumeRoutines(Func<object, bool> kind)
        {
            foreach (Coroutine c in routines.ToList())
            {
                if (c.done || !Object.IsAlive(c.owner) || !c.owner.gameObject.activeInHierarchy)
                {
                    c.done = true;
                    routines.Remove(c);
                    c.owner.coroutines.Remove(c);
                    continue;
                }
                if (kind(c.waiting) && Ready(c)) Advance(c);
                if (c.done) routines.Remove(c);
            }
        }

        static bool Ready(Coroutine c)
        {
            object w = c.waiting;
            if (w is WaitForSeconds) return Time.time >= c.resumeAt - 0.0001f;
            if (w is Coroutine other && other != c) return other.done;
            if (w is IYieldReady r) return r.Ready;
            if (w is WaitForEndOfFrame || w is WaitForFixedUpdate) return true;
            return Time.frameCount >= c.resumeAt;
        }

        // ----- destroy -----

        internal static void ScheduleDestroy(Object obj, float t)
        {
            doomed.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }

        internal static void DestroyNow(Object obj)
        {
            if (!Object.IsAlive(obj)) return;
            GameObject go = obj as GameObject;
            if (go != null)
            {
                foreach (Transform t in go.transform.AllBelow().Reverse().ToList())
                {
                    foreach (Component c in t.gameObject.components.ToList()) DestroyComponent(c);
                    t.gameObject.destroyed = true;
                    sceneObjects.Remove(t.gameObject);
                }
                if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
                return;
            }
            Component comp = obj as Component;
            if (comp == null) { obj.destroyed = true; return; }
            DestroyComponent(comp);
            comp.gameObject.components.Remove(comp);
        }

        static void DestroyComponent(Component c)
        {
            if (c is Behaviour b)
            {
                if (b.enableState) { b.enableState = false; Call(b, "OnDisable"); }
                if (b.awoken) Call(b, "OnDestroy");
                if (b is MonoBehaviour mb) { mb.StopAllCoroutines(); mb.CancelInvoke(); }
            }
            c.destroyed = true;
        }

        // ----- instantiate -----

        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            if (!Object.IsAlive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            bool asset = buildingAsset;
            buildingAsset = false;
            suspended++;
            GameObject copy;
            try
            {
                copy = CopyTree(source, null, map);
                foreach (var pair in map.ToList())
                    if (pair.Key is Component c && !(c is Transform)) CopyFields(c, (Component)pair.Value, map);
            }
            finally
            {
                suspended--;
                buildingAsset = asset;
            }
            copy.name = source.name + "(Clone)";
            copy.transform.localPosition = position ?? source.transform.position;
            copy.transform.localRotation = rotation ?? source.transform.rotation;
            Refresh(copy);
            return original is GameObject ? copy : map[original];
        }

        static GameObject CopyTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject dst = new GameObject(src.name);
            dst.layer = src.layer;
            dst.tag = src.tag;
            dst.activeFlag = src.activeFlag;
            map[src] = dst;
            map[src.transform] = dst.transform;
            if (parent != null) dst.transform.SetParent(parent, false);
            dst.transform.localPosition = src.transform.localPosition;
            dst.transform.localRotation = src.transform.localRotation;
            dst.transform.localScale = src.transform.localScale;
            foreach (Component c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                Component n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.Attach(dst);
                dst.components.Add(n);
                map[c] = n;
            }
            foreach (Transform child in src.transform.children) CopyTree(child.gameObject, dst.transform, map);
            return dst;
        }

        static readonly Type[] coreTypes = { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(object) };

        static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            // The walk stops at the core types, Behaviour among them, so the enabled flag is not
            // copied and each cloned behaviour starts enabled; Unity keeps a disabled component
            // disabled in the copy.
            for (Type t = from.GetType(); !coreTypes.Contains(t); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Private fields are copied too unless they are NonSerialized, readonly or
                    // delegates; Unity's Instantiate copies only serialized fields, so other
                    // private state starts at its default there.
                    if (f.IsNotSerialized || typeof(Delegate).IsAssignableFrom(f.FieldType) || f.IsInitOnly) continue;
                    f.SetValue(to, Remap(f.GetValue(from), map, 0));
                }
        }

        static object Remap(object value, Dictionary<Object, Object> map, int depth)
        {
            if (value == null || value is string || value.GetType().IsPrimitive || value.GetType().IsEnum) return value;
            if (value is Object o) return map.TryGetValue(o, out Object n) ? n : o;
            if (depth > 8) return value;
            if (value is Array a)
            {
                Array copy = (Array)a.Clone();
                for (int i = 0; i < a.Length; i++) copy.SetValue(Remap(a.GetValue(i), map, depth + 1), i);
                return copy;
            }
            Type type = value.GetType();
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value) list.Add(Remap(item, map, depth + 1));
                return list;
            }
            if (type.IsClass && type.IsSerializable && !(value is Delegate) && type.GetConstructor(Type.EmptyTypes) != null)
            {
                object copy = Activator.CreateInstance(type);
                foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (!f.IsInitOnly) f.SetValue(copy, Remap(f.GetValue(value), map, depth + 1));
                return copy;
            }
            return value;
        }

        // ----- the frame -----

        static IEnumerable<MonoBehaviour> Live()
        {
            foreach (GameObject g in sceneObjects.ToList())
            {
                if (g.destroyed || !g.activeInHierarchy) continue;
                foreach (Component c in g.components.ToList())
                    if (c is MonoBehaviour mb && !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy) yield return mb;
            }
        }

        static void CallAll(string name)
        {
            foreach (MonoBehaviour mb in Live())
                if (mb.started && Has(mb, name)) Call(mb, name);
        }

        public static void Step()
        {
            Time.BeginFrame();
            Input.BeginFrame();
            foreach (MonoBehaviour mb in Live())
            {
                if (mb.started) continue;
                mb.started = true;
                if (Call(mb, "Start") is IEnumerator e) StartRoutine(mb, e, null);
            }
            fixedTime += Time.deltaTime;
            // There is no cap on fixed steps: a long frame runs every FixedUpdate pass that fits,
            // where Unity stops at its maximum allowed timestep.
            while (Time.timeScale > 0f && fixedTime >= Time.fixedDeltaTime - 0.0001f)
            {
                fixedTime -= Time.fixedDeltaTime;
                CallAll("FixedUpdate");
                Physics.Simulate(Time.fixedDeltaTime);
                ResumeRoutines(w => w is WaitForFixedUpdate);
            }
            CallAll("Update");
            RunInvokes();
            ResumeRoutines(w => !(w is WaitForFixedUpdate) && !(w is WaitForEndOfFrame));
            CallAll("LateUpdate");
            foreach (GameObject g in sceneObjects.ToList())
            {
                if (g.destroyed || !g.activeInHierarchy) continue;
                foreach (Component c in g.components.ToList())
                    if (c is IEngineTick tick && !c.destroyed && (!(c is Behaviour b) || b.enabled)) tick.EngineTick();
            }
            ResumeRoutines(w => w is WaitForEndOfFrame);
            foreach (var pair in doomed.ToList())
            {
                if (pair.Value > Time.time + 0.0001f) continue;
                doomed.Remove(pair);
                DestroyNow(pair.Key);
            }
            if (pendingLevel != null) LoadPending();
            // Prefs go to disk every frame; Unity writes them on PlayerPrefs.Save and when the
            // application quits.
            PlayerPrefs.Flush();
        }

        static void RunInvokes()
        {
            foreach (MonoBehaviour mb in invokers.ToList())
            {
                if (!Object.IsAlive(mb) || mb.invocations.Count == 0) { invokers.Remove(mb); continue; }
                if (!mb.gameObject.activeInHierarchy) continue;
                foreach (Invocation inv in mb.invocations.ToList())
                {
                    if (inv.due > Time.time + 0.0001f || !mb.invocations.Contains(inv)) continue;
                    if (inv.rate < 0f) mb.invocations.Remove(inv);
                    else inv.due += Mathf.Max(inv.rate, Time.deltaTime);
                    Call(mb, inv.method);
                }
            }
        }

        public static void RunSeconds(float seconds)
        {
            int frames = Mathf.Max(1, (int)Math.Round(seconds / Time.realDeltaTime));
            for (int i = 0; i < frames && !quitRequested; i++) Step();
        }

        /// <summary>Sends a message to every active object, as the player does for application events.</summary>
        public static void Broadcast(string message, object arg)
        {
            foreach (GameObject g in sceneObjects.ToList())
                if (!g.destroyed && g.activeInHierarchy) Send(g, message, arg);
        }
    }
}

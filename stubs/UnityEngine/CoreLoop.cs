// Stand-in for the engine's player loop, written for this project: the object registry, the
// lifecycle calls by name (Awake, OnEnable, Start, Update, LateUpdate, OnGUI, OnDisable,
// OnDestroy), Invoke, coroutines, Destroy at frame end, scene loads and Instantiate's copy.
// The start program drives it with EngineLoop.Step().
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineLoop
    {
        class State { public bool awoken, enabledCalled, started; }
        class InvokeEntry { public MonoBehaviour target; public string method; public float due, repeat; }
        class DestroyEntry { public Object obj; public float due; }

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Component> components = new List<Component>();
        static readonly Dictionary<Component, State> states = new Dictionary<Component, State>();
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<DestroyEntry> destroys = new List<DestroyEntry>();
        static readonly Dictionary<string, MethodInfo> methodCache = new Dictionary<string, MethodInfo>();
        static int suspendDepth;
        static readonly List<Component> pendingWake = new List<Component>();

        /// <summary>Game time that one frame adds.</summary>
        public static float FrameStep = 1f / 30f;
        /// <summary>Exceptions that scripts threw and the loop logged, as the engine keeps running.</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();
        /// <summary>Set by Application.Quit.</summary>
        public static bool QuitRequested;

        internal static void Register(GameObject go) { objects.Add(go); }
        internal static IEnumerable<GameObject> LiveObjects()
        {
            for (int i = 0; i < objects.Count; i++)
                if (!objects[i].m_Destroyed && !objects[i].m_IsPrefab) yield return objects[i];
        }
        public static IEnumerable<GameObject> AllSceneObjects() { return LiveObjects(); }

        /// <summary>Makes the object and its children an asset that the scene does not run or find.</summary>
        public static GameObject MakePrefab(GameObject go)
        {
            var tree = new List<GameObject>();
            go.transform.CollectTree(tree);
            foreach (var g in tree) g.m_IsPrefab = true;
            return go;
        }

        // ---- lifecycle -------------------------------------------------------------------
        internal static void ComponentAdded(Component c)
        {
            components.Add(c);
            states[c] = new State();
            if (suspendDepth > 0) { pendingWake.Add(c); return; }
            if (c.gameObject.IsLive) Wake(c);
        }

        static void Wake(Component c)
        {
            State s;
            if (c.m_Destroyed || !states.TryGetValue(c, out s)) return;
            if (!s.awoken)
            {
                s.awoken = true;
                CallByName(c, "Awake", null, false);
            }
            var b = c as Behaviour;
            if (b != null && b.m_Enabled && !s.enabledCalled && c.gameObject.IsLive && !c.m_Destroyed)
            {
                s.enabledCalled = true;
                CallByName(c, "OnEnable", null, false);
            }
        }

        internal static void Activate(GameObject go)
        {
            if (suspendDepth > 0) { pendingWake.AddRange(go.m_Components); return; }
            foreach (var c in go.m_Components.ToArray()) if (go.IsLive) Wake(c);
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (var c in go.m_Components.ToArray())
            {
                State s;
                if (states.TryGetValue(c, out s) && s.enabledCalled)
                {
                    s.enabledCalled = false;
                    CallByName(c, "OnDisable", null, false);
                }
            }
            coroutines.RemoveAll(co => co.owner != null && co.owner.gameObject == go);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            State s;
            if (!states.TryGetValue(b, out s) || b.gameObject == null || !b.gameObject.IsLive || suspendDepth > 0) return;
            if (b.m_Enabled) Wake(b);
            else if (s.enabledCalled)
            {
                s.enabledCalled = false;
                CallByName(b, "OnDisable", null, false);
            }
        }

        /// <summary>Holds back Awake and OnEnable while a scene or a copy is put together.</summary>
        public static void Suspend() { suspendDepth++; }
        public static void Resume()
        {
            if (--suspendDepth > 0) return;
            var woken = pendingWake.ToList();
            pendingWake.Clear();
            foreach (var c in woken)
                if (!c.m_Destroyed && c.gameObject.IsLive) Wake(c);
        }

        // ---- calls by name ---------------------------------------------------------------
        internal static MethodInfo FindMethod(Type type, string name, int argCount)
        {
            string key = type.FullName + "|" + name + "|" + argCount;
            MethodInfo m;
            if (methodCache.TryGetValue(key, out m)) return m;
            for (var t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                     .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == argCount);
            methodCache[key] = m;
            return m;
        }

        /// <summary>Calls a method by name on obj, as the engine does for messages; returns whether it was there.</summary>
        internal static bool CallByName(object obj, string name, object arg, bool allowArg)
        {
            var m = FindMethod(obj.GetType(), name, 0);
            object[] args = new object[0];
            if (allowArg && (m == null || arg != null))
            {
                var m1 = FindMethod(obj.GetType(), name, 1);
                if (m1 != null) { m = m1; args = new[] { arg }; }
            }
            if (m == null) return false;
            try
            {
                var result = m.Invoke(obj, args);
                var routine = result as IEnumerator;
                if (routine != null && obj is MonoBehaviour) StartCoroutine((MonoBehaviour)obj, routine);
            }
            catch (TargetInvocationException e) { LogException(e.InnerException ?? e); }
            return true;
        }

        static void LogException(Exception e)
        {
            Exceptions.Add(e);
            Debug.LogException(e);
        }

        // ---- Invoke ----------------------------------------------------------------------
        internal static void AddInvoke(MonoBehaviour target, string method, float time, float repeat)
        {
            invokes.Add(new InvokeEntry { target = target, method = method, due = Time.time + time, repeat = repeat });
        }
        internal static void CancelInvoke(MonoBehaviour target, string method)
        {
            invokes.RemoveAll(i => i.target == (object)target && (method == null || i.method == method));
        }
        internal static bool IsInvoking(MonoBehaviour target, string method)
        {
            return invokes.Any(i => i.target == (object)target && (method == null || i.method == method));
        }

        // ---- coroutines ------------------------------------------------------------------
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) return null;
            var co = new Coroutine { owner = owner, root = routine };
            co.stack.Push(routine);
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutine(MonoBehaviour owner, Coroutine co, IEnumerator routine, string name)
        {
            foreach (var c in coroutines.Where(c => c.owner == (object)owner).ToList())
            {
                bool match = (co == null && routine == null && name == null) || c == co || c.root == routine
                    || (name != null && c.root.GetType().Name.Contains("<" + name + ">"));
                if (match) { c.done = true; coroutines.Remove(c); }
            }
        }

        static void Advance(Coroutine co)
        {
            while (!co.done)
            {
                var top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { LogException(e); co.done = true; break; }
                if (!more)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) { co.done = true; break; }
                    continue;
                }
                var y = top.Current;
                if (y == null) { co.resumeAt = Time.time; co.waitFor = null; co.custom = null; return; }
                var w = y as WaitForSeconds;
                if (w != null) { co.resumeAt = Time.time + w.seconds; return; }
                var nested = y as Coroutine;
                if (nested != null) { co.waitFor = nested; return; }
                var custom = y as CustomYieldInstruction;
                if (custom != null) { co.custom = custom; return; }
                var en = y as IEnumerator;
                if (en != null) { co.stack.Push(en); continue; }
                if (y is WaitForEndOfFrame) { co.endOfFrame = true; return; }
                // Any other yielded value, WaitForFixedUpdate included, resumes the coroutine like
                // yield null; Unity resumes after WaitForFixedUpdate only once the next physics
                // step has run.
                co.resumeAt = Time.time;
                return;
            }
            coroutines.Remove(co);
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var co in coroutines.ToList())
            {
                if (co.done || !coroutines.Contains(co)) continue;
                if (!co.owner || !co.owner.gameObject.IsLive) { coroutines.Remove(co); continue; }
                if (co.endOfFrame != endOfFrame) continue;
                if (co.waitFor != null) { if (!co.waitFor.done) continue; co.waitFor = null; }
                else if (co.custom != null) { if (co.custom.keepWaiting) continue; co.custom = null; }
                else if (!endOfFrame && Time.time < co.resumeAt) continue;
                co.endOfFrame = false;
                Advance(co);
            }
        }

        // ---- Destroy ---------------------------------------------------------------------
        internal static void QueueDestroy(Object obj, float t) { destroys.Add(new DestroyEntry { obj = obj, due = Time.time + t }); }

        internal static void DestroyNow(Object obj)
        {
            if (!obj) return;
            var go = obj as GameObject;
            if (go != null)
            {
                var tree = new List<GameObject>();
                go.transform.CollectTree(tree);
                foreach (var g in tree) if (g.IsLive) Deactivate(g);
                foreach (var g in tree)
                    foreach (var c in g.m_Components.ToArray()) DestroyComponent(c, false);
                foreach (var g in tree) g.m_Destroyed = true;
                if (go.transform.parent != null) go.transform.parent.RemoveChild(go.transform);
                return;
            }
            var comp = obj as Component;
            if (comp != null) { DestroyComponent(comp, true); return; }
            obj.m_Destroyed = true;
        }

        static void DestroyComponent(Component c, bool alone)
        {
            if (c.m_Destroyed) return;
            State s;
            if (states.TryGetValue(c, out s))
            {
                if (alone && s.enabledCalled) CallByName(c, "OnDisable", null, false);
                if (s.awoken) CallByName(c, "OnDestroy", null, false);
                states.Remove(c);
            }
            c.m_Destroyed = true;
            invokes.RemoveAll(i => i.target == (object)c);
            coroutines.RemoveAll(co => co.owner == (object)c);
            if (alone) c.gameObject.m_Components.Remove(c);
        }

        // ---- the frame -------------------------------------------------------------------
        /// <summary>Runs one frame: Start, Update, Invoke, coroutines, LateUpdate, OnGUI, Destroy, scene load.</summary>
        public static void Step()
        {
            Time.BeginFrame(FrameStep);
            foreach (var c in components.ToList()) RunStart(c);
            // Each Step calls Start, Update, LateUpdate and OnGUI but never FixedUpdate, so a
            // script that works only in FixedUpdate does nothing under this stub; Unity calls
            // FixedUpdate on its own fixed timestep.
            foreach (var c in components.ToList()) if (Runs(c)) CallByName(c, "Update", null, false);
            foreach (var inv in invokes.OrderBy(i => i.due).ToList())
            {
                if (inv.due > Time.time || !invokes.Contains(inv)) continue;
                if (!inv.target) { invokes.Remove(inv); continue; }
                if (inv.repeat > 0f) inv.due += inv.repeat; else invokes.Remove(inv);
                if (inv.target.gameObject.IsLive || inv.repeat <= 0f) CallByName(inv.target, inv.method, null, false);
            }
            RunCoroutines(false);
            foreach (var c in components.ToList()) if (Runs(c)) CallByName(c, "LateUpdate", null, false);
            foreach (var e in Input.TakeEvents())
            {
                Event.current = e;
                foreach (var c in components.ToList()) if (Runs(c)) CallByName(c, "OnGUI", null, false);
            }
            // OnGUI gets the queued input events and then one Repaint event, with no Layout event
            // before any of them; Unity sends a Layout event ahead of each event it passes to
            // OnGUI while useGUILayout is on.
            Event.current = new Event { type = EventType.Repaint };
            foreach (var c in components.ToList()) if (Runs(c)) CallByName(c, "OnGUI", null, false);
            RunCoroutines(true);
            foreach (var d in destroys.ToList())
                if (d.due <= Time.time) { destroys.Remove(d); DestroyNow(d.obj); }
            Input.EndFrame();
            SceneManager.ProcessPendingLoad();
            objects.RemoveAll(g => g.m_Destroyed);
            components.RemoveAll(c => c.m_Destroyed);
        }

        static bool Runs(Component c)
        {
            State s;
            var b = c as Behaviour;
            return b != null && !c.m_Destroyed && b.m_Enabled && c.gameObject.IsLive
                && states.TryGetValue(c, out s) && s.started;
        }

        static void RunStart(Component c)
        {
            State s;
            var b = c as Behaviour;
            if (b == null || c.m_Destroyed || !b.m_Enabled || !c.gameObject.IsLive || !states.TryGetValue(c, out s) || s.started || !s.awoken) return;
            s.started = true;
            CallByName(c, "Start", null, false);
        }

        /// <summary>Destroys every scene object that DontDestroyOnLoad does not keep.</summary>
        internal static void ClearScene()
        {
            foreach (var go in objects.Where(g => !g.m_Destroyed && !g.m_IsPrefab && g.transform.parent == null && !g.m_KeepOnLoad).ToList())
                DestroyNow(go);
            destroys.RemoveAll(d => !d.obj);
        }

        /// <summary>Forgets every object, for a fresh start (tests).</summary>
        public static void Reset()
        {
            foreach (var go in objects.ToList()) go.m_Destroyed = true;
            foreach (var c in components) c.m_Destroyed = true;
            objects.Clear(); components.Clear(); states.Clear(); invokes.Clear(); coroutines.Clear(); destroys.Clear();
            Exceptions.Clear();
            QuitRequested = false;
            suspendDepth = 0; pendingWake.Clear();
            Time.Reset();
            Input.Reset();
            Screen.Reset();
            QualitySettings.Reset();
            AudioListener.volume = 1f;
            SceneManager.Reset();
        }
    }

    /// <summary>Instantiate's copy: the object with its children and components, fields copied and references into the original pointed into the copy.</summary>
    static class Cloner
    {
        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation, Transform parent)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            var srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null)
            {
                var copy = (Object)Activator.CreateInstance(original.GetType(), true);
                CopyFields(original, copy, new Dictionary<Object, Object>());
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            EngineLoop.Suspend();
            GameObject root;
            try
            {
                root = CopyTree(srcGo, map);
                root.name = srcGo.name + "(Clone)";
                foreach (var pair in map)
                    if (pair.Key is Component && !(pair.Key is Transform))
                        CopyFields(pair.Key, pair.Value, map);
                if (parent != null) root.transform.SetParent(parent, false);
                if (position.HasValue) root.transform.position = position.Value;
                else if (parent == null) root.transform.position = srcGo.transform.position;
                if (rotation.HasValue) root.transform.rotation = rotation.Value;
                else if (parent == null) root.transform.rotation = srcGo.transform.rotation;
            }
            finally { EngineLoop.Resume(); }
            return map[original];
        }

        static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name);
            go.tag = src.tag;
            go.layer = src.layer;
            go.m_ActiveSelf = src.m_ActiveSelf;
            map[src] = go;
            map[src.transform] = go.transform;
            go.transform.localPosition = src.transform.localPosition;
            go.transform.localRotation = src.transform.localRotation;
            go.transform.localScale = src.transform.localScale;
            foreach (var c in src.m_Components)
            {
                if (c is Transform || c.m_Destroyed) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                go.AttachComponent(copy);
                var b = c as Behaviour;
                if (b != null) ((Behaviour)copy).m_Enabled = b.m_Enabled;
                EngineLoop.ComponentAdded(copy);
                map[c] = copy;
            }
            foreach (Transform child in src.transform)
            {
                var childCopy = CopyTree(child.gameObject, map);
                childCopy.transform.SetParent(go.transform, false);
            }
            return go;
        }

        static readonly Assembly engineAssembly = typeof(Object).Assembly;

        static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
        {
            for (var t = src.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                bool engineType = t.Assembly == engineAssembly;
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly && !engineType) continue;
                    if (!engineType && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    if (f.IsNotSerialized) continue;
                    object v = f.GetValue(src);
                    object copied;
                    if (TryCopyValue(v, f.FieldType, map, engineType, out copied)) f.SetValue(dst, copied);
                }
            }
        }

        static bool TryCopyValue(object v, Type type, Dictionary<Object, Object> map, bool engineType, out object copied)
        {
            copied = v;
            if (v == null) return true;
            var o = v as Object;
            if (o != null) { Object m; if (map.TryGetValue(o, out m)) copied = m; return true; }
            if (type.IsValueType || v is string || engineType) return true;
            if (type.IsArray && type.GetArrayRank() == 1)
            {
                var arr = (Array)v;
                var et = type.GetElementType();
                var na = Array.CreateInstance(et, arr.Length);
                for (int i = 0; i < arr.Length; i++) { object e; TryCopyValue(arr.GetValue(i), et, map, false, out e); na.SetValue(e, i); }
                copied = na;
                return true;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var et = type.GetGenericArguments()[0];
                var nl = (IList)Activator.CreateInstance(type);
                foreach (var e in (IList)v) { object ce; TryCopyValue(e, et, map, false, out ce); nl.Add(ce); }
                copied = nl;
                return true;
            }
            if (type.IsSerializable && !(v is Delegate) && !typeof(IEnumerable).IsAssignableFrom(type))
            {
                var n = Activator.CreateInstance(v.GetType(), true);
                // Every instance field of a nested serializable object is copied, private ones
                // included; Unity carries over only the fields it serializes, the public ones and
                // those marked SerializeField.
                foreach (var f in v.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    object fc;
                    if (TryCopyValue(f.GetValue(v), f.FieldType, map, false, out fc)) f.SetValue(n, fc);
                }
                copied = n;
                return true;
            }
            return false;
        }
    }
}

// Stand-in for the Unity engine's player loop. Not a Unity type: the host (the example, the tests)
// calls Engine.Step or Engine.Run to advance frames. A frame runs, in Unity's order: scene loads,
// Start, FixedUpdate, Update, coroutines, invokes, LateUpdate, end-of-frame coroutines, destruction.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>Length of one frame in unscaled seconds.</summary>
        public static float frameTime = 1f / 60f;

        static readonly List<GameObject> s_objects = new List<GameObject>();
        static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        static readonly List<Invocation> s_invokes = new List<Invocation>();
        static readonly List<KeyValuePair<Object, float>> s_destroyQueue = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<string, MethodInfo> s_methods = new Dictionary<string, MethodInfo>();
        static float s_fixedAccumulator;

        class Invocation { public MonoBehaviour owner; public string method; public float due; public float rate; }

        /// <summary>Destroys every object and clears time, scenes and prefs: a fresh start for a test.</summary>
        public static void Reset()
        {
            foreach (GameObject go in s_objects.ToArray()) if (!go.m_destroyed && go.transform.parent == null) DestroyNow(go);
            s_objects.Clear(); s_behaviours.Clear(); s_coroutines.Clear(); s_invokes.Clear(); s_destroyQueue.Clear();
            s_fixedAccumulator = 0f;
            Time.Reset();
            Input.Reset();
            SceneManagement.SceneManager.Reset();
            PlayerPrefs.DeleteAll();
            Application.Reset();
        }

        public static void Run(int frames) { for (int i = 0; i < frames; i++) Step(); }
        /// <summary>Runs frames until the condition holds, at most maxFrames; returns whether it held.</summary>
        public static bool RunUntil(Func<bool> condition, int maxFrames = 10000)
        {
            for (int i = 0; i < maxFrames; i++) { if (condition()) return true; Step(); }
            return condition();
        }
        /// <summary>Runs frames for the given number of scaled seconds.</summary>
        public static void RunFor(float seconds)
        {
            float end = Time.unscaledTime + seconds;
            while (Time.unscaledTime < end - 0.0001f) Step();
        }

        public static void Step()
        {
            Input.NextFrame();
            Time.BeginFrame(frameTime);
            SceneManagement.SceneManager.ProcessPending();
            RunStarts();
            s_fixedAccumulator += Time.deltaTime;
            while (s_fixedAccumulator >= Time.fixedDeltaTime && Time.fixedDeltaTime > 0f)
            {
                s_fixedAccumulator -= Time.fixedDeltaTime;
                Time.inFixedStep = true;
                Broadcast("FixedUpdate");
                Time.inFixedStep = false;
            }
            RunStarts();
            Broadcast("Update");
            WorldStep.Frame();
            ResumeCoroutines(false);
            RunInvokes();
            Broadcast("LateUpdate");
            ResumeCoroutines(true);
            // Destruction comes last here, after end-of-frame coroutines; Unity destroys objects
            // before rendering, so before those coroutines resume.
            RunDestroyQueue();
        }

        internal static void Register(GameObject go) { s_objects.Add(go); }
        internal static IEnumerable<GameObject> LiveObjects() { return s_objects.Where(go => !go.m_destroyed).ToArray(); }

        static void Broadcast(string message)
        {
            foreach (MonoBehaviour mb in s_behaviours.ToArray())
                if (mb.m_started && mb.isActiveAndEnabled) CallMessage(mb, message, null);
        }

        static void RunStarts()
        {
            foreach (MonoBehaviour mb in s_behaviours.ToArray())
            {
                if (mb.m_started || !mb.m_awoken || !mb.isActiveAndEnabled) continue;
                mb.m_started = true;
                CallMessage(mb, "Start", null);
            }
        }

        internal static void ComponentAdded(Component c)
        {
            var mb = c as MonoBehaviour;
            if (mb == null) return;
            s_behaviours.Add(mb);
            if (c.gameObject.activeInHierarchy) Wake(mb);
        }

        static void Wake(MonoBehaviour mb)
        {
            if (!mb.m_awoken)
            {
                mb.m_awoken = true;
                CallMessage(mb, "Awake", null);
            }
            if (mb.enabled && !mb.m_destroyed && mb.gameObject.activeInHierarchy) CallMessage(mb, "OnEnable", null);
        }

        internal static void ActivationChanged(GameObject go, bool active)
        {
            foreach (Component c in go.m_components.ToArray())
            {
                var mb = c as MonoBehaviour;
                if (mb == null || mb.m_destroyed) continue;
                if (active) Wake(mb);
                else
                {
                    if (mb.enabled && mb.m_awoken) CallMessage(mb, "OnDisable", null);
                    mb.StopAllCoroutines();
                }
            }
            foreach (Transform child in go.transform.m_children.ToArray())
                if (child.gameObject.m_activeSelf) ActivationChanged(child.gameObject, active);
        }

        internal static void EnabledChanged(Behaviour b, bool enabled)
        {
            var mb = b as MonoBehaviour;
            if (mb == null) return;
            if (enabled) Wake(mb);
            else if (mb.m_awoken) CallMessage(mb, "OnDisable", null);
        }

        // ---- destruction ----
        internal static void DestroyAtEndOfFrame(Object obj) { s_destroyQueue.Add(new KeyValuePair<Object, float>(obj, float.MinValue)); }
        internal static void DestroyAt(Object obj, float time) { s_destroyQueue.Add(new KeyValuePair<Object, float>(obj, time)); }

        static void RunDestroyQueue()
        {
            var due = s_destroyQueue.Where(p => p.Value <= Time.time).ToList();
            foreach (var p in due) { s_destroyQueue.Remove(p); if (p.Key) DestroyNow(p.Key); }
            s_behaviours.RemoveAll(mb => mb.m_destroyed);
            s_objects.RemoveAll(go => go.m_destroyed);
        }

        /// <summary>
        /// A Transform passed here destroys its whole object, whereas Unity refuses to destroy a
        /// Transform and logs an error.
        /// </summary>
        internal static void DestroyNow(Object obj)
        {
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform.m_children.ToArray()) DestroyNow(child.gameObject);
                bool active = go.activeInHierarchy;
                foreach (Component c in go.m_components.ToArray()) DestroyComponent(c, active);
                go.m_destroyed = true;
                go.transform.SetParent(null, false);
            }
            else if (obj is Transform t) DestroyNow(t.gameObject);
            else if (obj is Component c)
            {
                DestroyComponent(c, c.gameObject.activeInHierarchy);
                c.gameObject.m_components.Remove(c);
            }
            else obj.m_destroyed = true;
            obj.OnDestroyed();
        }

        static void DestroyComponent(Component c, bool active)
        {
            if (c.m_destroyed) return;
            if (c is MonoBehaviour mb && mb.m_awoken)
            {
                if (active && mb.enabled) CallMessage(mb, "OnDisable", null);
                CallMessage(mb, "OnDestroy", null);
                mb.StopAllCoroutines();
                CancelInvoke(mb, null);
            }
            c.m_destroyed = true;
        }

        // ---- messages by name ----
        static MethodInfo FindMethod(Type type, string name, int args)
        {
            string key = type.FullName + "|" + name + "|" + args;
            MethodInfo found;
            if (s_methods.TryGetValue(key, out found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == args && !m.IsGenericMethodDefinition);
            s_methods[key] = found;
            return found;
        }

        /// <summary>Calls a method by name; returns whether there was one. Exceptions are logged, as Unity does.</summary>
        internal static bool CallMessage(MonoBehaviour mb, string name, object arg)
        {
            MethodInfo m = (arg != null ? FindMethod(mb.GetType(), name, 1) : null) ?? FindMethod(mb.GetType(), name, 0) ?? FindMethod(mb.GetType(), name, 1);
            if (m == null) return false;
            // Any message that returns IEnumerator runs as a coroutine here; Unity allows that for
            // Start but not for Awake or Update.
            if (Invoke(mb, m, m.GetParameters().Length == 1 ? new[] { arg } : new object[0]) is IEnumerator routine) StartCoroutine(mb, routine);
            return true;
        }

        static object Invoke(MonoBehaviour mb, MethodInfo m, object[] args)
        {
            try { return m.Invoke(mb, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
        }

        // ---- invokes ----
        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float rate)
        {
            s_invokes.Add(new Invocation { owner = owner, method = method, due = Time.time + time, rate = rate });
        }
        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            s_invokes.RemoveAll(i => i.owner == (object)owner && (method == null || i.method == method));
        }
        internal static bool IsInvoking(MonoBehaviour owner, string method)
        {
            return s_invokes.Any(i => i.owner == (object)owner && (method == null || i.method == method));
        }
        static void RunInvokes()
        {
            foreach (Invocation inv in s_invokes.ToArray())
            {
                if (!s_invokes.Contains(inv) || inv.due > Time.time) continue;
                if (inv.owner.m_destroyed) { s_invokes.Remove(inv); continue; }
                if (inv.rate > 0f) inv.due += inv.rate; else s_invokes.Remove(inv);
                // A name with no matching method is skipped silently here; Unity logs that the
                // method couldn't be called.
                CallMessage(inv.owner, inv.method, null);
            }
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { m_routine = routine, m_owner = owner };
            owner.m_coroutines.Add(co);
            s_coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutine(Coroutine co)
        {
            co.m_done = true;
            co.m_owner.m_coroutines.Remove(co);
            s_coroutines.Remove(co);
        }

        static void Advance(Coroutine co)
        {
            bool more;
            try { more = co.m_routine.MoveNext(); }
            catch (Exception e) { Debug.LogException(e); more = false; }
            if (!more || co.m_done) { StopCoroutine(co); return; }
            object wait = co.m_routine.Current;
            if (wait is WaitForSeconds ws) wait = new Resume(Time.time + ws.m_seconds, false);
            else if (wait is WaitForSecondsRealtime wr) wait = new Resume(Time.realtimeSinceStartup + wr.waitTime, true);
            else if (wait is IEnumerator nested) wait = StartCoroutine(co.m_owner, nested);
            co.m_waitingOn = wait;
            co.m_yieldFrame = Time.frameCount;
        }

        sealed class Resume
        {
            public readonly float at; public readonly bool realtime;
            public Resume(float at, bool realtime) { this.at = at; this.realtime = realtime; }
        }

        static bool Ready(Coroutine co, bool endOfFrame)
        {
            object w = co.m_waitingOn;
            if (w is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame) return false;
            if (w is Resume r) return (r.realtime ? Time.realtimeSinceStartup : Time.time) >= r.at - 1e-5f;
            if (w is Coroutine inner) return inner.m_done;
            if (w is AsyncOperation op) return op.isDone;
            // Every other yielded value, null included, resumes in the next frame's pass after
            // Update; Unity resumes some instructions, such as WaitForFixedUpdate, at other points
            // of the frame.
            return Time.frameCount > co.m_yieldFrame;
        }

        static void ResumeCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in s_coroutines.ToArray())
                if (!co.m_done && s_coroutines.Contains(co) && Ready(co, endOfFrame)) Advance(co);
        }

        // ---- Instantiate ----
        internal static Object Clone(Object original, Transform parent, Vector3? position, Quaternion? rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null) return CloneAsset(original);
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject copy = CloneTree(source, map);
            copy.name = source.name + "(Clone)";
            foreach (var pair in map.ToArray())
                if (pair.Key is Component from && from.GetType() != typeof(Transform)) CopyFields(from, (Component)pair.Value, map);
            Transform t = copy.transform, s = source.transform;
            t.localPosition = s.localPosition; t.localRotation = s.localRotation; t.localScale = s.localScale;
            if (parent != null) t.SetParent(parent, false);
            if (position.HasValue) { t.position = position.Value; t.rotation = rotation.Value; }
            copy.m_activeSelf = source.m_activeSelf;
            if (copy.activeInHierarchy) ActivationChanged(copy, true);
            return (Object)map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<object, object> map)
        {
            var copy = new GameObject(source.name);
            copy.m_activeSelf = false;
            if (source.transform.GetType() != typeof(Transform)) copy.AddComponent(source.transform.GetType());
            copy.tag = source.tag; copy.layer = source.layer;
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component c in source.m_components)
            {
                if (c is Transform || c.m_destroyed) continue;
                var cc = (Component)Activator.CreateInstance(c.GetType(), true);
                cc.m_gameObject = copy;
                copy.m_components.Add(cc);
                map[c] = cc;
                ComponentAdded(cc);
            }
            foreach (Transform child in source.transform.m_children)
            {
                GameObject cc = CloneTree(child.gameObject, map);
                cc.m_activeSelf = child.gameObject.m_activeSelf;
                Transform ct = cc.transform;
                ct.localPosition = child.localPosition; ct.localRotation = child.localRotation; ct.localScale = child.localScale;
                ct.SetParent(copy.transform, false);
            }
            return copy;
        }

        static Object CloneAsset(Object original)
        {
            Object copy;
            try { copy = (Object)Activator.CreateInstance(original.GetType(), true); }
            catch (MissingMethodException) { copy = (Object)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(original.GetType()); }
            CopyFields(original, copy, new Dictionary<object, object>(ReferenceEqualityComparer.Instance));
            copy.name = original.name + "(Clone)";
            return copy;
        }

        static bool IsEngineType(Type t) { return t.Namespace != null && t.Namespace.StartsWith("UnityEngine"); }

        /// <summary>Copies what Unity serialises: public and [SerializeField] fields of the game's
        /// classes, every field of the engine's own components; references inside the copied
        /// hierarchy point at their copies.</summary>
        static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            for (Type t = from.GetType(); t != null && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(Object) && t != typeof(Transform); t = t.BaseType)
            {
                bool engine = IsEngineType(t);
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!engine && !Serialized(f)) continue;
                    f.SetValue(to, CopyValue(f.GetValue(from), map, 0));
                }
            }
        }

        static bool Serialized(FieldInfo f)
        {
            if (f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) return false;
            if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) return false;
            Type t = f.FieldType;
            if (t.IsArray) t = t.GetElementType();
            else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) t = t.GetGenericArguments()[0];
            // A public Dictionary field passes this check, the type being [Serializable], and is
            // copied; Unity does not serialise dictionaries.
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.IsSerializable || IsEngineType(t);
        }

        static object CopyValue(object value, Dictionary<object, object> map, int depth)
        {
            // A null field stays null in the copy; Unity's serialiser gives a field of a
            // [Serializable] class a new instance instead.
            if (value == null || value is string || value.GetType().IsPrimitive || value.GetType().IsEnum) return value;
            if (value is Object o) { object m; return map.TryGetValue(o, out m) ? m : o; }
            if (depth > 8 || value is Delegate) return value;
            if (value is Array arr)
            {
                var copy = Array.CreateInstance(arr.GetType().GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) copy.SetValue(CopyValue(arr.GetValue(i), map, depth + 1), i);
                return copy;
            }
            Type t = value.GetType();
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)value) list.Add(CopyValue(item, map, depth + 1));
                return list;
            }
            if (t.IsValueType || !(t.IsSerializable || IsEngineType(t))) return value;
            object clone = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
            for (Type bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
                foreach (FieldInfo f in bt.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    f.SetValue(clone, CopyValue(f.GetValue(value), map, depth + 1));
            return clone;
        }
    }
}
